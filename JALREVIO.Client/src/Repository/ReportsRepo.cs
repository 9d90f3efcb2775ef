/*
 * Builds relative report URLs under api/Reports from a report name, putting the id into the query
 * parameter that report expects; no HTTP call is made here.
 */
namespace JALREVIO.Client.Repository;

public class ReportsRepo : IReportsRepo
{
    private const string _url = "api/Reports";

    public ReportsRepo()
    {
    }

    /// <summary>
    /// id defaults to -1 and origin to empty, so callers who omit them still get those values in
    /// the query, e.g. TotalReport yields ...origin=&amp;id=-1.
    /// </summary>
    public string GetReportUrl(string reportName, int id = -1, string origin = "")
    {
        switch (reportName)
        {
            case "TotalReport":
                return $"{_url}/Total?reportName=TotalReport&origin={origin}&id={id}";

            case "ChecklistReport":
                return $"{_url}/Checklist?reportName=ChecklistReport&checklistId={id}";

            case "ChecklistEdit":
                return $"{_url}/Checklist?reportName=ChecklistEdit&checklistId={id}";

            case "PayingOfficeReport":
                return $"{_url}/PayingOffice?reportName=PayingOfficeReport&locationId={id}";

            case "MeasureReport":
                return $"{_url}/Measure?reportName=MeasureReport&measureId={id}";

            case "OpenMeasureList":
            case "FinishedMeasureList":
                return $"{_url}/MeasureList?reportName={reportName}";

            case "ChecklistDefects":
                return $"{_url}/ChecklistDefects?reportName=ChecklistDefects&origin={origin}&id={id}";

            // An unknown report name throws instead of returning a URL.
            default:
                throw new NotImplementedException(reportName);
        }
    }
}
