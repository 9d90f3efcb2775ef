using JALREVIO.Server.Data;
using JALREVIO.Server.Identity;
using JALREVIO.Server.Services.Emails;
using JALREVIO.Shared.Entities;
using Serilog;
using Microsoft.EntityFrameworkCore;

namespace JALREVIO.Server.Services.Cron;

public sealed class MeasureDueDateSender : IRunDaily
{
    private readonly ApplicationDbContext _ctx;
    private readonly IEmailer _emailer;
    private readonly IWebHostEnvironment _env;
    private readonly IConfiguration _configuration;
    private readonly ITenantService _tenantService;

    public MeasureDueDateSender(ApplicationDbContext ctx, IEmailer emailer, IWebHostEnvironment env, IConfiguration configuration, ITenantService tenantService)
    {
        _ctx = ctx;
        _emailer = emailer;
        _env = env;
        _configuration = configuration;
        _tenantService = tenantService;
    }

    public async Task Run(DateTime currentDate)
    {
        if (!_emailer.IsEnabled())
        {
            Log.Debug("Email sending is disabled. Skipping MeasureDueDateSender.");
            return;
        }

        // Only the day counts, so a measure due today is included as well as overdue ones.
        DateTime dateOnly = currentDate.Date;
        var pastDueMeasures = await _ctx.Measures
            .Where(m => m.TargetDate.HasValue && m.TargetDate.Value.Date <= dateOnly &&
                        (m.State == MeasureState.Initial || m.State == MeasureState.Responsible))
            .Select(m => new { m.Id, m.TargetDate })
            .ToListAsync();

        if (pastDueMeasures.Count == 0)
        {
            Log.Debug("No past due measures found for {Date}.", dateOnly);
            return;
        }

        // The sent keys are read once before the loop; each key combines measure id and due date,
        // so a reminder counts as sent only for that exact pair.
        List<string> alreadySentKeys = await _ctx.EmailProtocol
            .Where(p => p.EventName == "MeasurePastDueEmail")
            .Select(p => p.AdditionalInfo)
            .ToListAsync();

        HashSet<string> alreadySent = new(alreadySentKeys);

        // The cron call is anonymous and carries no tenant claim, so the tenant comes from the
        // tenant service, as in the signed-in requests that stored the files.
        string tenant = _tenantService.GetTenantNo ?? "";
        string contentRoot = _env.ContentRootPath;
        // A missing DocumentsPath setting falls back to an empty string.
        string documents = _configuration.GetValue<string?>("DocumentsPath") ?? "";

        // One file service is shared by every e-mail in this run.
        var fileService = new FileService(tenant, contentRoot, documents);

        int sent = 0, failed = 0, skipped = 0, alreadySentCount = 0;
        foreach (var pastDue in pastDueMeasures)
        {
            string key = MeasurePastDueEmail.AdditionalKey(pastDue.Id, pastDue.TargetDate);
            if (alreadySent.Contains(key))
            {
                alreadySentCount++;
                continue;
            }

            try
            {
                EmailSendResult result = await _emailer.SendEmail(new EmailContext
                {
                    EmailEventName = "MeasurePastDueEmail",
                    PrimaryId = pastDue.Id,
                    FileService = fileService
                });

                // Only accepted sends are counted as sent; failed or skipped measures get no key
                // here and are tried again on a later run.
                if (result.AnyAccepted)
                {
                    alreadySent.Add(key);
                    sent++;
                }
                else if (result.HasProblem)
                {
                    failed++;
                }
                else
                {
                    skipped++;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to send past due email for Measure {MeasureId}.", pastDue.Id);
                failed++;
            }
        }

        Log.Information(
            "MeasureDueDateSender completed for {Date:dd.MM.yyyy}: {TotalCount} past due, {SentCount} sent, {FailedCount} failed, {SkippedCount} skipped (no recipients or template), {AlreadySentCount} already sent.",
            dateOnly,
            pastDueMeasures.Count,
            sent,
            failed,
            skipped,
            alreadySentCount);
    }
}
