/*
 * Produces PDF reports as file downloads for callers authenticated by the DownloadTicket scheme.
 * Each endpoint checks the caller's roles, then packs the request parameters together with the
 * caller's name and tenant description into a ReportContext. It passes that context to
 * GenerateReportFile, which picks the first registered IReportHandler supporting the report name,
 * has it build the PDF bytes and maps failures to HTTP status codes. The checklist, paying office,
 * measure and defects reports also receive a FileService built from the caller's tenant number,
 * the content root and the documents folder.
 */
using System.Security.Claims;
using JALREVIO.Server.Services;
using JALREVIO.Server.Services.Reports;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Serilog;

namespace JALREVIO.Server.Controllers;

[Authorize(AuthenticationSchemes = "DownloadTicket")]
[Route("api/[controller]")]
[ApiController]
public class ReportsController : ControllerBase
{
    /// <summary>
    /// _basePath is the content root and _documentsPath the configured DocumentsPath, defaulting to
    /// "Documents". Both are only handed to FileService instances.
    /// </summary>
    private readonly string _basePath;
    private readonly string _documentsPath;
    /// <summary>
    /// These are all registered handlers. Their enumeration order decides which one wins when
    /// several support the same report name.
    /// </summary>
    private readonly IEnumerable<IReportHandler> _reportHandlers;

    public ReportsController(
        IWebHostEnvironment env,
        IConfiguration config,
        IEnumerable<IReportHandler> reportHandlers)
    {
        _basePath = env.ContentRootPath;
        _documentsPath = config.GetValue<string>("DocumentsPath") ?? "Documents";
        _reportHandlers = reportHandlers;
    }

    /// <summary>
    /// The claim-reading properties return an empty string instead of null when the identity or
    /// claim is missing, so ReportContext and FileService never receive null from them.
    /// </summary>
    private string UserName
    {
        get { return User.Identity?.Name ?? ""; }
    }

    /// <summary>
    /// The tenant number only reaches FileService; the tenant description goes into each
    /// ReportContext.
    /// </summary>
    private string TenantNo
    {
        get { return User.FindFirstValue("tenant_no") ?? ""; }
    }

    private string TenantDescription
    {
        get { return User.FindFirstValue("tenant_dscr") ?? ""; }
    }

    /// <summary>
    /// Get the total pdf report.
    /// </summary>
    /// <param name="reportName">Report name</param>
    /// <param name="origin">The origin from where the report was called</param>
    /// <param name="id">Item id, e.g the building id</param>
    [HttpGet("Total")]
    public async Task<ActionResult<byte[]>> GetTotalPdf(string reportName, string origin, int id)
    {
        // The combined report needs all four read roles. Lacking any one of them returns Forbid.
        if (!User.IsInRole("PayingOfficesRead") || !User.IsInRole("ChecklistsRead") ||
            !User.IsInRole("DefectsRead") || !User.IsInRole("MasterdataRead"))
        {
            return Forbid();
        }

        // No FileService is supplied for this report, unlike the single-item reports below.
        var result = await GenerateReportFile(
            new ReportContext
            {
                ReportName = reportName,
                PrimaryId = id,
                Origin = origin,
                AuthorName = UserName,
                TenantDescription = TenantDescription
            });

        return result;
    }

    /// <summary>
    /// Get the checklist pdf report.
    /// </summary>
    /// <param name="reportName">Report name</param>
    /// <param name="checklistId">Checklist id</param>
    [HttpGet("Checklist")]
    public async Task<ActionResult<byte[]>> GetChecklistPdf(string reportName, int checklistId)
    {
        // Checklist reports need only ChecklistsRead, and the checklist id becomes the primary id.
        if (!User.IsInRole("ChecklistsRead"))
        {
            return Forbid();
        }

        var result = await GenerateReportFile(
            new ReportContext
            {
                ReportName = reportName,
                PrimaryId = checklistId,
                AuthorName = UserName,
                TenantDescription = TenantDescription,
                FileService = new FileService(TenantNo, _basePath, _documentsPath)
            });

        return result;
    }

    /// <summary>
    /// Get the paying office pdf report.
    /// </summary>
    /// <param name="reportName">Report name</param>
    /// <param name="locationId">Paying office location id</param>
    [HttpGet("PayingOffice")]
    public async Task<ActionResult<byte[]>> GetPayingOfficePdf(string reportName, int locationId)
    {
        // This follows the same pattern as the checklist report, keyed by the paying office
        // location id.
        if (!User.IsInRole("PayingOfficesRead"))
        {
            return Forbid();
        }

        var result = await GenerateReportFile(
            new ReportContext
            {
                ReportName = reportName,
                PrimaryId = locationId,
                AuthorName = UserName,
                TenantDescription = TenantDescription,
                FileService = new FileService(TenantNo, _basePath, _documentsPath)
            });

        return result;
    }

    /// <summary>
    /// Get the measure pdf report.
    /// </summary>
    /// <param name="reportName">Report name</param>
    /// <param name="measureId">Measure id</param>
    [HttpGet("Measure")]
    public async Task<ActionResult> GetMeasurePdf(string reportName, int measureId)
    {
        // Measure reports need only MeasuresRead.
        if (!User.IsInRole("MeasuresRead"))
        {
            return Forbid();
        }

        var result = await GenerateReportFile(
            new ReportContext
            {
                ReportName = reportName,
                PrimaryId = measureId,
                AuthorName = UserName,
                TenantDescription = TenantDescription,
                FileService = new FileService(TenantNo, _basePath, _documentsPath)
            });

        return result;
    }

    /// <summary>
    /// Get the measure list pdf report.
    /// </summary>
    /// <param name="reportName">Report name</param>
    [HttpGet("MeasureList")]
    public async Task<ActionResult> GetMeasureListPdf(string reportName)
    {
        if (!User.IsInRole("MeasuresRead"))
        {
            return Forbid();
        }

        // The primary id stays 0; the measure list covers more than one item.
        var result = await GenerateReportFile(
            new ReportContext
            {
                ReportName = reportName,
                PrimaryId = 0,
                AuthorName = UserName,
                TenantDescription = TenantDescription
            });

        return result;
    }

    /// <summary>
    /// Get the defects pdf report.
    /// </summary>
    /// <param name="reportName">Report name</param>
    /// <param name="origin">The origin from where the report was called</param>
    /// <param name="id">Item id, e.g the building id</param>
    [HttpGet("ChecklistDefects")]
    public async Task<ActionResult> GetChecklistDefectsPdf(string reportName, string origin, int id)
    {
        // MasterdataRead and DefectsRead are needed in every case. The origin then adds one role:
        // ChecklistsRead for "checklist", or PayingOfficesRead for "building" and "payingoffice".
        // Any other origin value adds no role.
        if (!User.IsInRole("MasterdataRead") || !User.IsInRole("DefectsRead"))
        {
            return Forbid();
        }

        if (origin == "checklist" && !User.IsInRole("ChecklistsRead"))
        {
            return Forbid();
        }

        if (origin == "building" && !User.IsInRole("PayingOfficesRead"))
        {
            return Forbid();
        }

        if (origin == "payingoffice" && !User.IsInRole("PayingOfficesRead"))
        {
            return Forbid();
        }

        var result = await GenerateReportFile(
            new ReportContext
            {
                ReportName = reportName,
                Origin = origin,
                PrimaryId = id,
                AuthorName = UserName,
                TenantDescription = TenantDescription,
                FileService = new FileService(TenantNo, _basePath, _documentsPath)
            });

        return result;
    }
    
    private async Task<ActionResult<byte[]>> GenerateReport(ReportContext context)
    {
        try
        {
            var handler = _reportHandlers.FirstOrDefault(h => h.SupportsReport(context.ReportName));
            if (handler == null)
            {
                Log.Warning("No handler found for report: {reportName}", context.ReportName);
                return BadRequest($"Report '{context.ReportName}' is not supported");
            }

            var pdfBytes = await handler.GenerateReportAsync(context);
            return Ok(pdfBytes);
        }
        catch (KeyNotFoundException ex)
        {
            Log.Warning("Resource not found: {message}", ex.Message);
            return NotFound();
        }
        catch (ArgumentException ex)
        {
            Log.Error("Invalid argument: {message}", ex.Message);
            return BadRequest(ex.Message);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error generating report");
            return StatusCode(500, "Error generating report");
        }
    }
    
    private async Task<ActionResult> GenerateReportFile(ReportContext context)
    {
        try
        {
            // FirstOrDefault stops at the first handler whose SupportsReport accepts the name. An
            // unknown name returns 400 with the name in the message.
            var handler = _reportHandlers.FirstOrDefault(h => h.SupportsReport(context.ReportName));
            if (handler == null)
            {
                Log.Warning("No handler found for report: {reportName}", context.ReportName);
                return BadRequest($"Report '{context.ReportName}' is not supported");
            }
            
            var pdfBytes = await handler.GenerateReportAsync(context);
            // The download name is the server's local date as yyyyMMdd, an underscore, the
            // context's FileName and ".pdf". For example, a FileName of "Checklist" gives
            // "<yyyyMMdd>_Checklist.pdf".
            var fileName = $"{$"{DateTime.Now:yyyyMMdd}_{context.FileName}"}.pdf";
            return File(pdfBytes, "application/pdf", fileName);
        }
        catch (KeyNotFoundException ex)
        {
            // A KeyNotFoundException from the handler becomes 404 without a body.
            Log.Warning("Resource not found: {message}", ex.Message);
            return NotFound();
        }
        catch (ArgumentException ex)
        {
            // ArgumentException, including derived types such as ArgumentNullException, becomes
            // 400 with the exception message as the body.
            Log.Error("Invalid argument: {message}", ex.Message);
            return BadRequest(ex.Message);
        }
        catch (Exception ex)
        {
            // Any other failure is logged with its exception and returns 500 with a fixed text, so
            // exception details do not appear in the response.
            Log.Error(ex, "Error generating report");
            return StatusCode(500, "Error generating report");
        }
    }
}
