// Stand-in for Telerik Reporting (renderer), not the real product: the items of a report.
namespace Telerik.Reporting;

public class ReportItemCollection : System.Collections.ObjectModel.Collection<ReportItemBase>
{
	/// <summary>All items with that name (case-insensitive); the stand-in's items are flat, so recursive changes nothing.</summary>
	public ReportItemBase[] Find(string name, bool recursive) =>
		this.Where(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase)).ToArray();
}
