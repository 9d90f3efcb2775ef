// Stand-in for Telerik Reporting (renderer), not the real product: report parameters.
namespace Telerik.Reporting;

public class ReportParameter
{
	internal string Name { get; set; }

	public object Value { get; set; }
}

public class ReportParameterCollection : System.Collections.ObjectModel.Collection<ReportParameter>
{
	/// <summary>The parameter of that name (case-insensitive); an unknown name throws.</summary>
	public ReportParameter this[string name] =>
		this.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
		?? throw new KeyNotFoundException($"Report parameter '{name}' not found.");
}
