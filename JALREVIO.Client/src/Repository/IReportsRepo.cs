/*
 * Builds a report URL; id -1 and empty origin are defaults.
 */
namespace JALREVIO.Client.Repository;

interface IReportsRepo
{
    string GetReportUrl(string reportName, int id = -1, string origin = "");
}
