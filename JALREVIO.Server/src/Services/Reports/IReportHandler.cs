/*
 * Says which report names it supports and generates a report as bytes.
 */
namespace JALREVIO.Server.Services.Reports
{
    public interface IReportHandler
    {
        bool SupportsReport(string reportName);
        Task<byte[]> GenerateReportAsync(ReportContext context);
    }
}
