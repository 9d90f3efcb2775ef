// Stand-in for Telerik Reporting (renderer), not the real product: reads a report definition file.
//
// The stand-in's definition file (Reports/<name>.trdp) is a plain XML document:
//   <Report Name="..." Title="...">
//     <ReportParameters><ReportParameter Name="verInfo" /></ReportParameters>
//     <Items><Table Name="tblMembers" /><List Name="lstImages" /></Items>
//     <SqlDataSource ProviderName="Microsoft.Data.SqlClient">       (optional, the report's DataSource;
//       <SelectCommand>SELECT ... WHERE x = @p_x</SelectCommand>      also allowed inside a Table/List)
//       <Parameters><Parameter Name="@p_x" ReportParameter="p_x" /></Parameters>
//     </SqlDataSource>
//   </Report>
using System.Xml.Linq;

namespace Telerik.Reporting;

public class ReportPackager
{
	/// <summary>Reads a report definition; the result is a <see cref="Report"/>.</summary>
	public object UnpackageDocument(Stream stream)
	{
		var root = XDocument.Load(stream).Root;
		if (root == null || root.Name.LocalName != nameof(Report))
			throw new InvalidDataException("The report definition has no <Report> root element.");

		var report = new Report
		{
			Name = (string)root.Attribute("Name"),
			Title = (string)root.Attribute("Title"),
			DataSource = ReadSqlDataSource(root)
		};

		foreach (var p in root.Elements("ReportParameters").Elements("ReportParameter"))
			report.ReportParameters.Add(new ReportParameter { Name = (string)p.Attribute("Name") });

		foreach (var i in root.Elements("Items").Elements())
		{
			ReportItemBase item = i.Name.LocalName switch
			{
				nameof(Table) => new Table(),
				nameof(List) => new List(),
				_ => throw new InvalidDataException($"Unknown report item <{i.Name.LocalName}>.")
			};
			item.Name = (string)i.Attribute("Name");
			item.DataSource = ReadSqlDataSource(i);
			report.Items.Add(item);
		}

		return report;
	}

	private static SqlDataSource ReadSqlDataSource(XElement parent)
	{
		var e = parent.Element(nameof(SqlDataSource));
		if (e == null)
			return null;

		var ds = new SqlDataSource
		{
			ProviderName = (string)e.Attribute("ProviderName"),
			ConnectionString = (string)e.Attribute("ConnectionString"),
			SelectCommand = ((string)e.Element("SelectCommand"))?.Trim()
		};
		foreach (var p in e.Elements("Parameters").Elements("Parameter"))
			ds.Parameters.Add(new SqlDataSourceParameter
			{
				Name = (string)p.Attribute("Name"),
				ReportParameter = (string)p.Attribute("ReportParameter")
			});
		return ds;
	}
}
