/*
 * Sends the "measure past due" email for one measure, taking either a prepared MeasureEmailDTO
 * from the context model or loading the measure by its primary id and mapping it. For measures
 * with a creating effectiveness, the defect and testee lists are replaced with the hierarchical
 * defect data. Executor and responsible person become To recipients and the copy-to person becomes
 * Cc. Sending stops early when there are no recipients or no database template. A protocol entry
 * keyed by measure id and target date is written only when at least one recipient was accepted.
 */
using AutoMapper;
using Fluid;
using Fluid.Values;
using JALREVIO.Server.Data;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace JALREVIO.Server.Services.Emails;

/// <summary>
/// Handles one event name only and uses the base handler for the template lookup, body rendering,
/// sending and protocol writing.
/// </summary>
public sealed class MeasurePastDueEmail : BaseEmailHandler, IHandleEmails
{
    private readonly ApplicationDbContext _ctx;

    private readonly IMapper _mapper;

    private readonly IMeasuresService _measuresService;

    public MeasurePastDueEmail(ApplicationDbContext ctx, IConfiguration configuration, RecipientTrackingSmtpClient smtpClient, IMapper mapper, IHttpContextAccessor httpContextAccessor, IMeasuresService measuresService) : base(ctx, configuration, smtpClient, httpContextAccessor)
    {
        _ctx = ctx;
        _mapper = mapper;
        _measuresService = measuresService;
    }

    /// <summary>
    /// The comparison is exact and case-sensitive, so a differently cased event name does not
    /// select this handler.
    /// </summary>
    public override bool SupportsEvent(string emailEventName) => emailEventName == "MeasurePastDueEmail";

    public override async Task<EmailSendResult> SendEmail(EmailContext context)
    {
        try
        {
            #region Aufbereiten der Daten

            int measureId;
            MeasureEmailDTO measureDto;

            // Ist ein DTO vorhanden wie z.B. bei der Validierung schon heruntergeladen und zusammengefügt
            if (context.Model is MeasureEmailDTO dto)
            {
                // A DTO passed in the context takes priority over PrimaryId and is used as given,
                // with no database read.
                measureDto = dto;
            }
            else if (context.PrimaryId is { } pid)
            {
                measureId = pid;
                // The includes load what the mapping needs: files for attachments, defects for
                // testees, and the people for recipient addresses.
                var measure = await _ctx.Measures
                    .Include(m => m.MeasuresFileEntries) // Baue die MeasuresFileEntries ein
                    .ThenInclude(mfe => mfe.FileEntry) // Baue die FileEntries der MeasuresFileEntries ein
                    .Include(m => m.Defects) // Baue die Defects ein für die Testees
                    .Include(m => m.Responsible)
                    .Include(m => m.Executor)
                    .Include(m => m.CopyTo)
                    .Include(m => m.CreatingEffectiveness)
                    .FirstOrDefaultAsync(m => m.Id == measureId);
                // An unknown id throws instead of sending an empty email.
                measureDto = _mapper.Map<MeasureEmailDTO>(measure ?? throw new InvalidOperationException($"Measure with id {measureId} not found."));
            }
            else throw new InvalidOperationException("Either Id or Measure itself must be given");

            // Both lists are mapped from the same hierarchical defect result, so they replace
            // whatever the plain mapping produced.
            if (measureDto.CreatingEffectivenessId is not null)
            {
                var defects = await _measuresService.GetDefectsForMeasureHierarchicallyAsync(measureDto.Id);
                measureDto.DefectDTOs = _mapper.Map<List<DefectDTO>>(defects);
                measureDto.Testees = _mapper.Map<List<TesteeDTO>>(defects);
            }

            // The link is set on every path, including DTOs handed in by the caller.
            measureDto.DeepLink = $"{GetApplicationUrl()}/measures/edit/{measureDto.Id}";

            var recepients = new List<(string Description, string EmailAddress)>();

            if (!string.IsNullOrEmpty(measureDto.ExecutorEmail))
                recepients.Add((measureDto.ExecutorDescription, measureDto.ExecutorEmail));
            if (!string.IsNullOrEmpty(measureDto.ResponsibleEmail))
                recepients.Add((measureDto.ResponsibleDescription, measureDto.ResponsibleEmail));
            var ccRecepients = new List<(string Description, string EmailAddress)>();
            if (!string.IsNullOrEmpty(measureDto.CopyToEmail))
                ccRecepients.Add((measureDto.CopyToDescription, measureDto.CopyToEmail));

            // The returned list replaces the Cc list before the empty check below, so that check
            // sees the reduced list.
            ccRecepients = RemoveDuplicateCc(recepients, ccRecepients);

            if (recepients.Count == 0 && ccRecepients.Count == 0)
            {
                Log.Debug("No recipients for {EmailEventName} email for measure {MeasureId}. Email will not be sent.", context.EmailEventName, measureDto.Id);
                // Returns a default result, so nothing is sent and no protocol entry is written.
                return new();
            }

            Log.Debug("{Count} Recipients for {EmailEventName} for measure {MeasureId} found: {recipientsDescription}", recepients.Count + ccRecepients.Count, context.EmailEventName, measureDto.Id,
                string.Join(", ", recepients.Concat(ccRecepients).Select(x => x.Description + " (" + x.EmailAddress + ")")));

            var templateFromDb = GetTemplateFromDB(context.EmailEventName); // Aufbauen der Mail anhand des Templates
            if (string.IsNullOrEmpty(templateFromDb))
            {
                Log.Debug("No email template found for event {EmailEventName}. Email will not be sent.", context.EmailEventName);
                return new();
            }

            // The subject depends only on the measure number and not on the testees.
            var subject = $"Maßnahme {measureDto.No} ist überfällig"; // Der Betreff ist immer gleich, egal ob je Testee, bei allen oder bei genau einem Testee versandt

            var testeesDescriptions = measureDto.Testees is not null && measureDto.Testees.Count > 0
                ? string.Join("\r\n", measureDto.Testees.Select(t => t.Description + ", " + t.Address))
                : "-";

            var body = RenderBody(measureDto, templateFromDb);

            var attachments = new List<(string filePath, string fileType)>();

            #region Erstellen der Anhänge

            foreach (AttachmentDTO entry in measureDto.Attachments)
            {
                // The variant-1 location is preferred when present. With no FileService the path
                // is null, File.Exists returns false, and the attachment is skipped.
                var path = context.FileService?.GetAbsoluteFilename(entry.Variant1StorageLocation ?? entry.StorageLocation);

                if (System.IO.File.Exists(path))
                {
                    attachments.Add((path, entry.FileType));
                }
            }

            #endregion

            Log.Debug("Sending eMail with {Count} attachments:", measureDto.Attachments.Count);

            var sendResult = await Send(recepients, subject, body, attachments, ccRecepients);

            Log.Debug("Done sending, writing log entry ...");

            // The protocol lists recipients together with the send result, and it is skipped
            // entirely when every recipient was rejected.
            if (sendResult.AnyAccepted)
                await WriteProtocolEntry(context.EmailEventName, ProtocolRecipients(recepients, ccRecepients, sendResult), AdditionalKey(measureDto.Id, measureDto.TargetDate));

            Log.Debug("{EmailEventName} done!", context.EmailEventName);

            return sendResult;

            #endregion
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Builds the protocol key. For example, id 42 with no due date gives "MeasureId:42_DueDate:",
    /// because a null DateTime? formats as empty text.
    /// </summary>
    public static string AdditionalKey(int measureId, DateTime? dueDate)
    {
        return $"MeasureId:{measureId}_DueDate:{dueDate:yyyy-MM-dd}";
    }
}
