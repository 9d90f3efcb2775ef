/*
 * Builds the PDF measure sheet for one measure. GenerateReportAsync loads the measure through
 * GetMeasure, fills the packaged report's parameters, its two named tables and its named list,
 * names the output file after the measure number and renders the PDF. GetMeasure maps the loaded
 * entity to a report object. It then attaches the measure's image files, with storage paths
 * resolved to absolute file names by the supplied FileService. A missing measure ends in a logged
 * KeyNotFoundException.
 */
namespace JALREVIO.Server.Services.Reports;

public sealed class MeasureReportHandler : BaseReportHandler
{
    public MeasureReportHandler(
        ApplicationDbContext ctx,
        Microsoft.AspNetCore.Hosting.IWebHostEnvironment env,
        AutoMapper.IMapper mapper,
        Microsoft.Extensions.Configuration.IConfiguration config)
        : base(ctx, env, mapper, config)
    {
    }

    /// <summary>
    /// Report names are matched by exact, case-sensitive string equality.
    /// </summary>
    public override bool SupportsReport(string reportName)
    {
        return reportName == "MeasureReport";
    }

    public override async Task<byte[]> GenerateReportAsync(ReportContext context)
    {
        // Null means no measure has that id, so the request is logged and rejected instead of
        // rendering an empty sheet.
        var measure = await GetMeasure(context.PrimaryId, context.FileService);
        if (measure == null)
        {
            Serilog.Log.Warning("Measure not found: {Id}", context.PrimaryId);
            throw new KeyNotFoundException($"Measure {context.PrimaryId} not found");
        }

        var report = GetUnpackedReport(context.ReportName);
        SetCommonReportParameters(report, context.TenantDescription);

        // Only entries that passed the image filter in GetMeasure are counted, so a measure with
        // non-image attachments alone yields false.
        report.ReportParameters["p_HasImages"].Value = measure.ImageRTOs.Count > 0;

        report.DataSource = measure;

        // Each named item is searched recursively through the report tree. An item of another type
        // makes the cast yield null and so raises the InvalidOperationException.
        var tblTestees = report.Items.Find("tblTestees", true)[0] as Telerik.Reporting.Table
            ?? throw new InvalidOperationException($"Fehler im Report {context.ReportName}: Fehlende Tabelle.");
        tblTestees.DataSource = measure.DefectDTOs;

        var tblDefects = report.Items.Find("tblDefects", true)[0] as Telerik.Reporting.Table
            ?? throw new InvalidOperationException($"Fehler im Report {context.ReportName}: Fehlende Tabelle.");
        tblDefects.DataSource = measure.DefectDTOs;

        var lstImages = report.Items.Find("lstImages", true)[0] as Telerik.Reporting.List
            ?? throw new InvalidOperationException($"Fehler im Report {context.ReportName}: Fehlende Liste.");
        lstImages.DataSource = measure.ImageRTOs;
        
        // set the file name based on the measure no
        context.FileName = $"Maßnahmenblatt_{measure.No}";

        // The file name is set before the title is built from it, so the title repeats the number:
        // No 17 gives "Maßnahmenblatt_17 für Maßnahme Nr. 17".
        var pdfDocumentTitle = $"{context.FileName} für Maßnahme Nr. {measure.No}";
        var pdfDocumentAuthor = context.AuthorName ?? "Unbekannt";

        return RenderReportToPdf(report, pdfDocumentTitle, pdfDocumentAuthor);
    }



    private async Task<DTOs.MeasureRTO?> GetMeasure(int id, FileService fileService)
    {
        // Every navigation the report binds to is loaded eagerly in one untracked query, because
        // the entity is only read and mapped.
        var measureDB = await _ctx.Measures
            .Where(x => x.Id == id)
            .Include(x => x.Defects)
                .ThenInclude(x => x.Checkpoint)
            .Include(x => x.Defects)
                .ThenInclude(x => x.PayingOffice)
            .Include(x => x.Responsible)
            .Include(x => x.Executor)
            .Include(x => x.FinishedResponsible)
            .Include(x => x.FinishedExecutor)
            .Include(x => x.Location)
            .Include(x => x.PayingOffice)
            .Include(x => x.Effectiveness)
                .ThenInclude(x => x.Responsible)
            .Include(x => x.CreatingEffectiveness)
                .ThenInclude(x => x.Responsible)            
            .AsNoTracking()
            .FirstOrDefaultAsync();

        if (measureDB == null)
        {
            return null;
        }

        var measureRTO = _mapper.Map<DTOs.MeasureRTO>(measureDB);

        // GetAttachments
        var images = await _ctx.Database.SqlQuery<AttachmentDTO>($@"SELECT CAST(ROW_NUMBER() OVER(ORDER BY FileEntries.Sort) - 1 AS int) AS [Idx], 
       FileEntries.Id, Measures.Id AS ParentId, 
       FileEntries.Sort, FileEntries.StorageLocation, FileEntries.Variant1StorageLocation, FileEntries.Variant2StorageLocation,
       FileEntries.Description, FileEntries.FileType
FROM   Measures 
INNER  JOIN MeasuresFileEntries ON MeasuresFileEntries.MeasureId = Measures.Id
INNER  JOIN FileEntries ON FileEntries.Id = MeasuresFileEntries.FileEntryId
WHERE  Measures.Id = {id}
ORDER  BY FileEntries.Sort").ToListAsync();

        // The query above returns every file attached to the measure, ordered by Sort, with Idx as
        // the zero-based row position; the interpolated id is sent as a query parameter. Only
        // entries that IsImage accepts are kept.
        images = images.Where(x => x.IsImage()).ToList();

        foreach (var eye in images)
        {

            // Entries without a first variant location are passed to PrepareImageForReport first.
            // The path conversion below runs afterwards, so it works on whatever locations that
            // call leaves in the entry.
            if (string.IsNullOrWhiteSpace(eye.Variant1StorageLocation))
            {
                PrepareImageForReport(eye, fileService);
            }

            // Both locations are overwritten in place with absolute file names taken from the
            // FileService of the report context.
            eye.StorageLocation = fileService.GetAbsoluteFilename(eye.StorageLocation);
            eye.Variant1StorageLocation = fileService.GetAbsoluteFilename(eye.Variant1StorageLocation);

        }

        measureRTO.ImageRTOs = images;

        return measureRTO;

    }
}
