/*
 * Shared groundwork for PDF report handlers: a derived class claims report names through
 * SupportsReport and builds its output in GenerateReportAsync, using the protected helpers here in
 * a fixed order. It loads the packaged .trdp definition from the Reports folder under the content
 * root, fills the common version parameter, binds its own data and then renders to PDF. All
 * helpers work on the database context, hosting environment, configuration and mapper passed in at
 * construction.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using AutoMapper;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Serilog;
using Telerik.Reporting;
using Telerik.Reporting.Processing;

using JALREVIO.Server.Data;
using JALREVIO.Server.Helpers;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using JALREVIO.Shared.Others;

namespace JALREVIO.Server.Services.Reports;

public abstract class BaseReportHandler : IReportHandler
{
    protected readonly ApplicationDbContext _ctx;
    protected readonly IWebHostEnvironment _env;
    protected readonly IConfiguration _config;
    protected readonly IMapper _mapper;

    public abstract Task<byte[]> GenerateReportAsync(ReportContext context);
    public abstract bool SupportsReport(string reportName);

    protected BaseReportHandler(
        ApplicationDbContext ctx,
        IWebHostEnvironment env,
        IMapper mapper,
        IConfiguration config)
    {
        _ctx = ctx;
        _env = env;
        _config = config;
        _mapper = mapper;
    }

    /// <summary>
    /// Load and unpack a .trdp report file from the Reports directory
    /// </summary>
    protected Report GetUnpackedReport(string reportName)
    {
        // For reportName "ChecklistDefects" this resolves to
        // <ContentRootPath>/Reports/ChecklistDefects.trdp.
        var reportFileUri = Path.Combine(_env.ContentRootPath, "Reports", reportName + ".trdp");
        try
        {
            using var input = File.OpenRead(reportFileUri);
            ReportPackager rp = new();
            var doc = rp.UnpackageDocument(input);
            // If the package holds a document that is not a Report, this cast throws; that
            // exception is logged and rethrown below like any read failure.
            return (Report)doc;
        }
        catch (Exception ex)
        {
            Log.Error("Failed to read report definition file from {uri}: {ex}", reportFileUri, ex);
            // A bare throw keeps the original exception and stack trace for the caller after the
            // path has been logged.
            throw;
        }
    }

    /// <summary>
    /// Render a report to PDF format
    /// </summary>
    protected byte[] RenderReportToPdf(Report report, string documentTitle, string authorName)
    {
        const string format = "PDF";
        ReportProcessor reportProcessor = new();

        Hashtable deviceInfo = new()
        {
            ["DocumentTitle"] = documentTitle,
            ["DocumentAuthor"] = authorName,
            ["DocumentProducer"] = Branding.AppName(_config["Branding"])
        };

        var reportSource = new InstanceReportSource()
        {
            ReportDocument = report
        };

        // Rendering errors do not throw; they are only logged below, and whatever DocumentBytes
        // holds is still returned.
        var renderingResult = reportProcessor.RenderReport(format, reportSource, deviceInfo);

        if (renderingResult.HasErrors)
        {
            Log.Warning("Errors rendering report {title}: {errors}",
                documentTitle,
                string.Join(", ", renderingResult.Errors.Select(x => x.Message)));
        }

        return renderingResult.DocumentBytes;
    }

    /// <summary>
    /// Set common report parameters like version info
    /// </summary>
    protected void SetCommonReportParameters(Report report, string tenantDescription = null)
    {
        // The report definition must declare a "verInfo" parameter. A null tenantDescription
        // leaves an empty gap after "für", because interpolation writes null as nothing.
        report.ReportParameters["verInfo"].Value =
            $"Lizensiert für {tenantDescription} - Ver. {AppVersion.DisplayVersion} • {AppVersion.Copyright}";
    }

    /// <summary>
    /// Prepare image for report rendering by reducing image size
    /// </summary>
    protected void PrepareImageForReport(AttachmentDTO image, FileService fileService)
    {
        // The DTO is updated in memory as well, so a report rendered from this same object uses
        // the reduced variant at once.
        var variant = fileService.ReduceImageSize(image.StorageLocation);
        image.Variant1StorageLocation = variant;

        // This writes one column of one row straight to the database, bypassing the change
        // tracker; ExecuteSqlInterpolated sends variant and image.Id as SQL parameters rather than
        // pasting them into the text.
        _ctx.Database.ExecuteSqlInterpolated($"UPDATE FileEntries \r\nSET    Variant1StorageLocation = {variant} \r\nWHERE  Id = {image.Id}");
    }

    /// <summary>
    /// Clean up connection string for report database connections
    /// </summary>
    protected static string CleanupConnectionStringForReport(string connectionString)
    {
        // The three keys are stripped and all other settings kept; Remove on a key that is not
        // present returns false and changes nothing.
        SqlConnectionStringBuilder cb = new(connectionString);
        cb.Remove("Command Timeout");
        cb.Remove("MultipleActiveResultSets");
        cb.Remove("TrustServerCertificate");
        return cb.ConnectionString;
    }
}
