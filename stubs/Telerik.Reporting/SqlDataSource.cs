// Stand-in for Telerik Reporting (renderer), not the real product: a data source that runs a query.
namespace Telerik.Reporting;

public class SqlDataSource
{
	internal string ProviderName { get; set; }

	public string ConnectionString { get; set; }

	internal string SelectCommand { get; set; }

	/// <summary>Query parameter names; each is bound to the report parameter named by its value.</summary>
	internal List<SqlDataSourceParameter> Parameters { get; } = new();
}

internal class SqlDataSourceParameter
{
	public string Name { get; set; }

	public string ReportParameter { get; set; }
}
