/*
 * Builds and sends the notification email for a created or changed measure, then records who
 * received it. SendEmail takes the measure from the context's model, or loads it with its related
 * entities by PrimaryId. When the measure has a CreatingEffectivenessId, it adds defects and
 * testees, then picks To and Cc recipients from the measure's per-role send flags. It renders the
 * event's template from the database, collects attachments that exist on disk, and sends through
 * the base handler. A protocol entry is written only when at least one recipient was accepted, and
 * any exception is logged and rethrown.
 */
using AutoMapper;
using JALREVIO.Server.Data;
using JALREVIO.Shared.DTOs;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Serilog;
using System.Linq.Expressions;

namespace JALREVIO.Server.Services.Emails
{
    public sealed class MeasureChangeEmail : BaseEmailHandler, IHandleEmails
    {
        /// <summary>
        /// The event key is the class name, so only the name "MeasureChangeEmail" makes
        /// SupportsEvent return true.
        /// </summary>
        private const string EventName = nameof(MeasureChangeEmail);

        private readonly ApplicationDbContext _ctx;
        private readonly IMapper _mapper;

        private readonly IMeasuresService _measuresService;

        public MeasureChangeEmail(ApplicationDbContext ctx, IConfiguration configuration, RecipientTrackingSmtpClient smtpClient, IMapper mapper,
            IHttpContextAccessor httpContextAccessor, IMeasuresService measuresService)
            : base(ctx, configuration, smtpClient, httpContextAccessor)
        {
            _ctx = ctx;
            _mapper = mapper;
            _measuresService = measuresService;
        }

        /// <inheritdoc />
        public override bool SupportsEvent(string emailEventName)
        {
            return emailEventName == EventName;
        }

        public override async Task<EmailSendResult> SendEmail(EmailContext context)
        {
            try
            {
                MeasureEmailDTO measureDto;
                // A model already in the context is used as it is, so no query runs and PrimaryId
                // is not read.
                if (context.Model is MeasureEmailDTO measureEmailDTO)
                {
                    measureDto = measureEmailDTO;
                }
                else if (context.PrimaryId != null)
                {
                    var id = context.PrimaryId.Value;
                    // Eager loading fills the navigation properties the mapping reads, such as
                    // people, defects and file entries. An unknown id throws instead of mapping
                    // null.
                    measureDto = _mapper.Map<MeasureEmailDTO>(await _ctx.Measures
                        .Include(m => m.Responsible)
                        .Include(m => m.Executor)
                        .Include(m => m.CopyTo)
                        .Include(m => m.Defects)
                        .Include(m => m.CreatingEffectiveness)
                        .Include(m => m.MeasuresFileEntries)!.ThenInclude(mfe => mfe.FileEntry)
                        .FirstOrDefaultAsync(m => m.Id == id)
                        ?? throw new InvalidOperationException($"Measure with id {id} not found."));
                }
                else
                {
                    throw new InvalidOperationException("Either Id or Measure itself must be given");
                }

                MeasureEmailDTO measure = measureDto;
                // Determine email recipients
                if (measure.CreatingEffectivenessId != null)
                {
                    // Defects come hierarchically from the measures service and replace the mapped
                    // DefectDTOs. Testees are mapped from that same defect list.
                    var measureDefects = await _measuresService.GetDefectsForMeasureHierarchicallyAsync(measure.Id);
                    measure.DefectDTOs = _mapper.Map<List<DefectDTO>>(measureDefects);
                    measure.Testees = _mapper.Map<List<TesteeDTO>>(measureDefects); // List of testees is aggregated by server from defects
                }
                // For example, measure 42 gets "<application url>/measures/edit/42".
                measure.DeepLink = $"{GetApplicationUrl()}/measures/edit/{measure.Id}";

                var recipients = new List<(string name, string email)>();
                if (measure.SendEmailExecutor && !string.IsNullOrEmpty(measure.ExecutorEmail))
                    recipients.Add((measure.ExecutorDescription, measure.ExecutorEmail));
                if (measure.SendEmailResponsible && !string.IsNullOrEmpty(measure.ResponsibleEmail))
                    recipients.Add((measure.ResponsibleDescription, measure.ResponsibleEmail));
                // The editor is the current user from the database context, named by UserIdent
                // rather than a display name.
                if (measure.SendEmailEditor && !string.IsNullOrEmpty(_ctx.UserEmail))
                    recipients.Add((_ctx.UserIdent, _ctx.UserEmail));

                var ccRecipients = new List<(string name, string email)>();
                if (measure.SendEmailCopyTo && !string.IsNullOrEmpty(measure.CopyToEmail))
                    ccRecipients.Add((measure.CopyToDescription, measure.CopyToEmail));

                // The Cc list is passed through RemoveDuplicateCc with the To list before the
                // empty check, so that check sees the reduced Cc list.
                ccRecipients = RemoveDuplicateCc(recipients, ccRecipients);

                // With no To and no Cc, a default EmailSendResult is returned before the template
                // is loaded and nothing is protocolled.
                if (recipients.Count == 0 && ccRecipients.Count == 0)
                {
                    Log.Debug("No recipients for {EmailEventName} email for measure {MeasureId}. Email will not be sent.", context.EmailEventName, measure.Id);
                    return new EmailSendResult();
                }
                Log.Debug("{Count} Recipients for {EmailEventName} for measure {MeasureId} found: {recipientsDescription}", recipients.Count + ccRecipients.Count, context.EmailEventName, measure.Id, string.Join(", ", recipients.Concat(ccRecipients).Select(x => $"{x.name} ({x.email})")));

                // Compile email including attachments
                var template = GetTemplateFromDB(context.EmailEventName!);
                // A missing or empty template also returns a default result, so the event sends
                // nothing and only a debug line records why.
                if (String.IsNullOrEmpty(template))
                {
                    Log.Debug("No email template found for event {EmailEventName}. Email will not be sent.", context.EmailEventName);
                    return new EmailSendResult();
                }

                var subject = "Maßnahme " + measure.No + " wurde erstellt/geändert";
                var testees = measure.Testees != null && measure.Testees.Count > 0 ? string.Join("\r\n", measure.Testees!.Select(t => t.Description + ", " + t.Address)) : "-";
                var body = RenderBody(measure, template);
                var attachments = new List<(string filename, string filetype)>();
                foreach (var file in measure.Attachments)
                {
                    // Variant1StorageLocation is preferred over StorageLocation. If FileService is
                    // null, the path is null and File.Exists returns false, so the file is left
                    // out without an error.
                    var attachmentFilePath = context.FileService?.GetAbsoluteFilename(file.Variant1StorageLocation ?? file.StorageLocation);
                    if (File.Exists(attachmentFilePath))
                    {
                        attachments.Add((attachmentFilePath, file.FileType));
                    }
                }

                Log.Debug("Sending eMail with {Count} attachments:", measure.Attachments.Count);

                var result = await Send(recipients, subject, body, attachments, ccRecipients);
                Log.Debug("Done sending, writing log entry ...");
                // ProtocolRecipients receives the send result alongside both lists, and the entry
                // is tagged with the measure id, for example "MeasureId:42".
                if (result.AnyAccepted)
                {
                    await WriteProtocolEntry(context.EmailEventName!, ProtocolRecipients(recipients, ccRecipients, result), $"MeasureId:{measure.Id}");
                }
                Log.Debug("{EmailEventName} done!", context.EmailEventName);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error while excecuting {EventName}", EventName);
                // A bare throw keeps the original stack trace for the caller after logging.
                throw;
            }
        }
    }
}
