/*
 * Builds the paying-office overview PDF for a location. GenerateReportAsync gets a filtered,
 * ordered list of property rows from GetPayingOfficeDisplayProperties, binds it as the report data
 * source and renders it. Every row carries one shared mapped office object, from which the report
 * and the PDF title read the office description.
 */
namespace JALREVIO.Server.Services.Reports;

public class PayingOfficeReportHandler : BaseReportHandler
{
    public PayingOfficeReportHandler(
        ApplicationDbContext ctx,
        Microsoft.AspNetCore.Hosting.IWebHostEnvironment env,
        AutoMapper.IMapper mapper,
        Microsoft.Extensions.Configuration.IConfiguration config)
        : base(ctx, env, mapper, config)
    {
    }

    public override bool SupportsReport(string reportName)
    {
        return reportName == "PayingOfficeReport";
    }

    public override async Task<byte[]> GenerateReportAsync(ReportContext context)
    {
        var properties = await GetPayingOfficeDisplayProperties(context.PrimaryId);

        // A location without an office and an office without displayable properties both end here.
        // As a result, the title below always has a first row to read.
        if (properties == null || properties.Count == 0)
        {
            Serilog.Log.Warning("Paying Office properties not found for location: {Id}", context.PrimaryId);
            throw new KeyNotFoundException($"Paying Office data for location {context.PrimaryId} not found");
        }

        var report = GetUnpackedReport(context.ReportName);
        SetCommonReportParameters(report, null);

        report.DataSource = properties;
        
        context.FileName = "Geschäftsstellenübersicht";
        var pdfDocumentTitle = $"Geschäftsstellenübersicht für Geschäftsstelle {properties[0].PayingOfficeRTO.Description}";

        return RenderReportToPdf(report, pdfDocumentTitle, context.AuthorName);
    }

    private async Task<List<PayingOfficePropertyRTO>?> GetPayingOfficeDisplayProperties(int locationId)
    {
        // Only the first office whose LocationId matches is loaded, untracked, together with its
        // properties and their areas and its department, responsible person and location.
        var payingOfficeDB = await _ctx.PayingOffices
            .Where(x => x.LocationId == locationId)
            .Include(x => x.PayingOfficesProperties)
                .ThenInclude(x => x.Property)
                    .ThenInclude(x => x.Area)
            .Include(x => x.Department)
            .Include(x => x.Responsible)
            .Include(x => x.Location)
            .AsNoTracking()
            .FirstOrDefaultAsync();

        if (payingOfficeDB == null)
            return null;

        // A property is kept when the office enables it, when it is selected or is a headline, and
        // when its description is not blank. For duplicate descriptions the first one loaded is
        // kept. Sorting by Tab*1000+Sort groups rows by tab: tab 2 with sort 15 gives 2015 and
        // precedes tab 3 with sort 0 at 3000, as long as Sort stays below 1000.
        var filteredProperties = payingOfficeDB.PayingOfficesProperties
            .Where(x => payingOfficeDB.IsEnabled(x.Property) &&
                       (x.Selected || x.Property.Type == PayingOfficePropertyTypes.Headline) &&
                       !string.IsNullOrWhiteSpace(x.Property.Description))
            .DistinctBy(x => x.Property.Description)
            .OrderBy(x => x.Property.Tab * 1000 + x.Property.Sort)
            .ToList();

        var propertyRTOs = _mapper.Map<List<PayingOfficePropertyRTO>>(filteredProperties);
        var payingOfficeRTO = _mapper.Map<PayingOfficeRTO>(payingOfficeDB);

        // The office is mapped once and the same instance is attached to every row.
        foreach (var propertyRTO in propertyRTOs)
        {
            propertyRTO.PayingOfficeRTO = payingOfficeRTO;
        }

        return propertyRTOs;
    }
}
