/*
 * Runs every registered daily job on an anonymous GET, allowing one run per tenant number every
 * ten minutes. The static map of last-run times is shared by all requests, and TryStartRun claims
 * a slot atomically before any job starts. A failing job is logged and recorded so later jobs
 * still run; the response reports counts, with status 500 if any failed.
 */
using System.Collections.Concurrent;
using JALREVIO.Server.Identity;
using JALREVIO.Server.Services.Cron;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Serilog;

namespace JALREVIO.Server.Controllers;

[Route("api/[controller]")]
[ApiController]
public class CronController : ControllerBase
{
    private readonly IRunDaily[] _dailyJobs;
    private readonly ITenantService _tenantService;

    public CronController(IEnumerable<IRunDaily> dailyJobs, ITenantService tenantService)
    {
        _dailyJobs = dailyJobs.ToArray();
        _tenantService = tenantService;
    }

    [AllowAnonymous]
    [HttpGet("CronDaily")]
    public async Task<IActionResult> CronDaily()
    {
        // A null tenant number becomes the empty key, so all such calls share one throttle slot.
        if (!TryStartRun(_tenantService.GetTenantNo ?? "", DateTime.UtcNow))
        {
            Log.Warning("CronDaily rejected: last run less than {Minutes} minutes ago.", MIN_INTERVAL.TotalMinutes);
            return StatusCode(429);
        }

        var now = DateTime.Now;
        Log.Information("CronDaily triggered at {Time:yyyy-MM-dd HH:mm:ss}. Running {Count} daily job(s).", now, _dailyJobs.Length);

        var errors = new List<string>();

        foreach (var job in _dailyJobs)
        {
            try
            {
                // Jobs run one after another and all receive the same local timestamp, while the
                // throttle uses UTC.
                await job.Run(now); 
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Daily job {JobType} failed.", job.GetType().Name);
                errors.Add(job.GetType().Name);
            }
        }

        if (errors.Count > 0)
        {
            return StatusCode(500, new { ran = _dailyJobs.Length, failed = errors.Count, errors });
        }

        return Ok(new { ran = _dailyJobs.Length, failed = 0 });
    }

    private static readonly TimeSpan MIN_INTERVAL = TimeSpan.FromMinutes(10);
    private static readonly ConcurrentDictionary<string, DateTime> _lastRuns = new();

    static bool TryStartRun(string tenantNo, DateTime utcNow)
    {
        while (true)
        {
            if (!_lastRuns.TryGetValue(tenantNo, out var last))
            {
                if (_lastRuns.TryAdd(tenantNo, utcNow)) return true;
                // Another request added this key first, so loop to read its time.
                continue;
            }

            if (utcNow - last < MIN_INTERVAL) return false;

            // This succeeds only if no other request changed the value since it was read;
            // otherwise the loop retries.
            if (_lastRuns.TryUpdate(tenantNo, utcNow, last)) return true;
        }
    }
}
