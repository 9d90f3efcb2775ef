/*
 * Sends the notification for a measure that has been marked as finished. The measure data comes
 * either from a DTO passed in the context or from the database by primary id, and it is then
 * mapped. For measures tied to an effectiveness check, the defects and testees are looked up again
 * through the measures service. The flags and addresses on the DTO decide who goes on the To and
 * Cc lists. A template stored in the database provides the body, and files found on disk are
 * attached. A protocol entry is written only when at least one recipient accepted the mail.
 */
using AutoMapper;
using Fluid;
using JALREVIO.Server.Data;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace JALREVIO.Server.Services.Emails;

public sealed class MeasureCloseEmail : BaseEmailHandler, IHandleEmails
{
    private readonly ApplicationDbContext _ctx;
    private readonly IMapper _mapper;
    private readonly IMeasuresService _measuresService;

    private const string MeasureChangeEmailTemplate = """
              Maßnahmen-Nr:               {{ No }}
              Ausführender:               {{ FinishedExecutorDescription }}
              Verantwortlicher:           {{ FinishedResponsibleDescription }}
              Risiko:                     {{ RiskDescription }}

              Sehr geehrte Damen und Herren,

              eine Ihnen zugewiesene Maßnahme wurde soeben als erledigt markiert.

              Beschreibung der Maßnahme:
              {% if Measurement != nil and Measurement != "" -%}
              {{ Measurement }}
              {% else -%}
              -
              {% endif %}

              Standort(e):
              {% if Testees != nil and Testees.size > 0 -%}
              {% for t in Testees -%}
              {{ t.Description }}, {{ t.Address }}
              {% endfor -%}
              {% else -%}
              -
              {% endif %}

              Details zur Umsetzung:
              {% if FinishedRemark != nil and FinishedRemark != "" -%}
              {{ FinishedRemark }}
              {% else -%}
              -
              {% endif %}

              Mit freundlichen Grüßen

              JALREVIO Benachrichtigungsdienst
              """;

    public MeasureCloseEmail(ApplicationDbContext ctx
        , IConfiguration configuration
        , RecipientTrackingSmtpClient smtpClient
        , IMapper mapper
        , IHttpContextAccessor httpContextAccessor
        , IMeasuresService measuresService) : base(ctx, configuration, smtpClient, httpContextAccessor)
    {
        _ctx = ctx;
        _mapper = mapper;
        _measuresService = measuresService;
    }

    /// <summary>
    /// This handler answers only an event name that exactly matches the class name, so renaming the
    /// class changes which event it handles.
    /// </summary>
    public override bool SupportsEvent(string emailEventName)
    {
        return emailEventName == nameof(MeasureCloseEmail);
    }

    public override async Task<EmailSendResult> SendEmail(EmailContext context)
    {
        try
        {
            MeasureEmailDTO dto;

            // A ready DTO takes priority over PrimaryId, and no database lookup happens in that
            // case. The caller must therefore supply the send flags, addresses and attachments
            // already filled in.
            if (context.Model is MeasureEmailDTO measureEmailDTO)
            {
                dto = measureEmailDTO;
            }
            else if (context.PrimaryId is { } measureId)
            {
                // The mapper reads the responsible, executor, copy-to, defects, effectiveness and
                // file entry navigations. Each Include makes EF Core load them in the same query.
                var measure = await _ctx.Measures
                .Include(m => m.FinishedResponsible)
                .Include(m => m.FinishedExecutor)
                .Include(m => m.FinishedCopyTo)
                .Include(m => m.Defects)
                .Include(m => m.CreatingEffectiveness)
                .Include(m => m.MeasuresFileEntries)
                    .ThenInclude(mfe => mfe.FileEntry)
                    .FirstOrDefaultAsync(m => m.Id == measureId);

                // If no measure has that id, an InvalidOperationException is thrown instead of
                // mapping null.
                dto = _mapper.Map<MeasureEmailDTO>(measure ?? throw new InvalidOperationException($"Measure with id {measureId} not found."));
            }
            else
            {
                throw new InvalidOperationException("Either Id or Measure itself must be given");
            }

            // Both lists are built from the same hierarchical defect result. They overwrite
            // whatever the mapping or the caller's DTO held for DefectDTOs and Testees.
            if (dto.CreatingEffectivenessId is not null)
            {
                var defects = await _measuresService.GetDefectsForMeasureHierarchicallyAsync(dto.Id);
                dto.DefectDTOs = _mapper.Map<List<DefectDTO>>(defects);
                dto.Testees = _mapper.Map<List<TesteeDTO>>(defects);
            }

            List<(string NAME, string ADDRESS)> receivers = [];

            // A recipient is added only when its send flag is set and its address is non-empty.
            // With the flag on and the address empty, that person is dropped without any log
            // entry.
            if (dto.SendEmailExecutor && !string.IsNullOrEmpty(dto.FinishedExecutorEmail))
                receivers.Add((dto.FinishedExecutorDescription, dto.FinishedExecutorEmail));

            if (dto.SendEmailResponsible && !string.IsNullOrEmpty(dto.FinishedResponsibleEmail))
                receivers.Add((dto.FinishedResponsibleDescription, dto.FinishedResponsibleEmail));

            // The editor is the current user, whose ident and email are read from the database
            // context rather than from the measure.
            if (dto.SendEmailEditor && !string.IsNullOrEmpty(_ctx.UserEmail))
                receivers.Add((_ctx.UserIdent, _ctx.UserEmail));



            List<(string NAME, string ADDRESS)> copyReceivers = [];
            if (dto.SendEmailCopyTo && !string.IsNullOrEmpty(dto.FinishedCopyToEmail))
                copyReceivers.Add((dto.FinishedCopyToDescription, dto.FinishedCopyToEmail));

            // This call receives the complete To list, so it must stay after every To recipient
            // has been added.
            copyReceivers = RemoveDuplicateCc(receivers, copyReceivers);

            // If nobody is left, a default result is returned. In that case no template is read
            // and no files are touched.
            if (receivers.Count == 0 && copyReceivers.Count == 0)
            {
                Log.Debug("No recipients for {EmailEventName} email for measure {MeasureId}. Email will not be sent.", context.EmailEventName, dto.Id);
                return new();
            }

            Log.Debug("{Count} Recipients for {EmailEventName} for measure {MeasureId} found: {recipientsDescription}", receivers.Count + copyReceivers.Count, context.EmailEventName, dto.Id, String.Join(", ", receivers.Concat(copyReceivers).Select(x => x.NAME + " (" + x.ADDRESS + ")")));


            // The body template is looked up in the database by the event name. A missing or empty
            // template ends the method without sending.
            var emailEventTemplate = GetTemplateFromDB(context.EmailEventName);
            if (string.IsNullOrEmpty(emailEventTemplate))
            {
                Log.Debug("No email template found for event {EmailEventName}. Email will not be sent.", context.EmailEventName);
                return new();
            }

            string subject = $"Maßnahme {dto.No} wurde erledigt";
            string testees = dto.Testees is not null && dto.Testees.Count > 0 ? string.Join("\r\n", dto.Testees.Select(t => t.Description + ", " + t.Address)) : "-";
            string body = RenderBody(dto, emailEventTemplate);
            var attachmentpaths = new List<(string FilePath, string FileName)>();

            foreach (var attachment in dto.Attachments)
            {
                // Variant1StorageLocation is preferred over StorageLocation. Without a FileService
                // the path is empty, File.Exists returns false for it, and the attachment is
                // skipped. The file type is used as the attachment name.
                string filePath = context.FileService?.GetAbsoluteFilename(attachment.Variant1StorageLocation ?? attachment.StorageLocation) ?? string.Empty;
                if (File.Exists(filePath))
                {
                    attachmentpaths.Add((filePath, attachment.FileType));
                }
            }

            Log.Debug("Sending eMail with {Count} attachments:", dto.Attachments.Count);

            var sendResult = await Send(receivers, subject, body, attachmentpaths, copyReceivers);

            Log.Debug("Done sending, writing log entry ...");

            // The protocol is written only if the send result reports an accepted recipient. Its
            // reference text looks like "MeasureId:42" for measure 42.
            if (sendResult.AnyAccepted)
            {
                await WriteProtocolEntry(context.EmailEventName, ProtocolRecipients(receivers, copyReceivers, sendResult), $"MeasureId:{dto.Id}");
            }

            Log.Debug("{EmailEventName} done!", context.EmailEventName);
            return sendResult;
        }
        catch (Exception)
        {
            throw;
        }

    }



}
