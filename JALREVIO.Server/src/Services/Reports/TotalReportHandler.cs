/*
 * Builds the total report PDF for an organisation, building or paying office. GenerateReportAsync
 * accepts a request only when its origin parses as a TesteeScope. ResolveId then turns the origin
 * and primary id into the object id the report filters on. The report queries the database through
 * its own SQL data source, receiving the application's connection string, that id and a matching
 * area scope as parameters. The scope's description names the file.
 */
namespace JALREVIO.Server.Services.Reports;

public sealed class TotalReportHandler : BaseReportHandler
{
    public TotalReportHandler(
        ApplicationDbContext ctx,
        Microsoft.AspNetCore.Hosting.IWebHostEnvironment env,
        AutoMapper.IMapper mapper,
        Microsoft.Extensions.Configuration.IConfiguration config)
        : base(ctx, env, mapper, config)
    {
    }

    public override bool SupportsReport(string reportName)
    {
        return reportName == "TotalReport";
    }

    public override async Task<byte[]> GenerateReportAsync(ReportContext context)
    {
        await Task.Delay(1);
        // Origins that do not parse as a TesteeScope skip the whole block and end in the
        // ArgumentException at the end of the method.
        if (Enum.TryParse(context.Origin, out TesteeScope testeeScope))
        {
            var report = GetUnpackedReport(context.ReportName);

            int id = await ResolveId(context.Origin, context.PrimaryId);

            // set the connection string
            var sqlDataSource = report.DataSource as Telerik.Reporting.SqlDataSource;
            // The data source must be a SqlDataSource, because only that type can receive the
            // cleaned connection string. Any other source is logged and rejected.
            if (sqlDataSource != null)
            {
                var cs = _ctx.Database.GetConnectionString();
                sqlDataSource.ConnectionString = CleanupConnectionStringForReport(cs);
            } else
            {
                Serilog.Log.Warning("Report {ReportName} does not have a valid SqlDataSource for report generation", context.ReportName);
                throw new InvalidOperationException($"Report {context.ReportName} does not have a valid SqlDataSource for " +
                    $" report generation");
            }

            SetCommonReportParameters(report, context.TenantDescription);
            report.ReportParameters["p_ObjectId"].Value = id;

            // The first scope for this testee scope that has derived areas is used. FirstAsync
            // throws InvalidOperationException when none matches.
            var scope = await _ctx.AreaScopes
                .AsNoTracking()
                .FirstAsync(x => x.TesteeScope == testeeScope && x.HasDerivedAreas);

            report.ReportParameters["p_Scope"].Value = scope.Id;

            // set the file name based on the scope
            context.FileName = $"Gesamtbericht {scope.Description}";

            var pdfDocumentTitle = context.FileName ?? "";
            var pdfDocumentAuthor = context.AuthorName ?? "Unbekannt";

            return RenderReportToPdf(report, pdfDocumentTitle, pdfDocumentAuthor);
        }

        Serilog.Log.Warning("Unknown origin {Origin} for total report generation", context.Origin);
        throw new ArgumentException($"Unknown origin {context.Origin} for total report generation");
    }

    /// <summary>
    /// Maps the origin to the id the report filters on. Organisation gives -1 without a lookup.
    /// Building checks that the location exists and returns the given id. Payingoffice returns the
    /// id of the first office at that location rather than the location id.
    /// </summary>
    private async Task<int> ResolveId(string origin, int primaryId)
    {
        switch (origin)
        {
            case "organisation":
                {
                    return -1;
                }
            case "building":
                {
                    if (!await _ctx.Locations.AnyAsync(x => x.Id == primaryId))
                    {
                        throw new KeyNotFoundException($"Location {primaryId} not found");
                    }
                    return primaryId;
                }
            case "payingoffice":
                {
                    var payingOffice = await _ctx.PayingOffices
                        .Where(x => x.LocationId == primaryId)
                        .FirstOrDefaultAsync();
                    // A missing office raises InvalidOperationException, whereas a missing
                    // building raises KeyNotFoundException.
                    if (payingOffice == null)
                    {
                        throw new InvalidOperationException($"No PayingOffice for Id {primaryId}");
                    }
                    return payingOffice.Id;
                }
            default:
                // An origin that parses as a TesteeScope but matches none of the three strings
                // above still ends here.
                throw new ArgumentException($"Invalid origin: {origin}");
        }
    }
}
