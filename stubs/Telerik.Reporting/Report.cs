// Stand-in for Telerik Reporting (renderer), not the real product: a report definition as read from a .trdp file.
namespace Telerik.Reporting;

/// <summary>A report: title, parameters, named items (tables/lists) and its data source.</summary>
public class Report : ReportItemBase
{
	internal string Title { get; set; }

	public ReportParameterCollection ReportParameters { get; } = new();

	public ReportItemCollection Items { get; } = new();
}

/// <summary>Base of everything that can be found in <see cref="Report.Items"/>.</summary>
public abstract class ReportItemBase
{
	internal string Name { get; set; }

	public object DataSource { get; set; }
}

/// <summary>A table item; its rows come from <see cref="ReportItemBase.DataSource"/>.</summary>
public class Table : ReportItemBase
{
}

/// <summary>A list item; its rows come from <see cref="ReportItemBase.DataSource"/>.</summary>
public class List : ReportItemBase
{
}
