// Stand-in for Telerik Reporting (renderer), not the real product: hands a report instance to the processor.
namespace Telerik.Reporting;

public abstract class ReportSource
{
}

public class InstanceReportSource : ReportSource
{
	public Report ReportDocument { get; set; }
}
