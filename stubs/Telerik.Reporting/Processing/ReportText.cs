// Stand-in for Telerik Reporting (renderer), not the real product: turns a report and its data into plain text lines.
using System.Collections;
using System.Data.Common;
using System.Globalization;
using System.Reflection;

namespace Telerik.Reporting.Processing;

/// <summary>
/// Renders a report as a flat list of styled text lines. Build writes the document and report
/// titles and the report parameters with their values. It then adds one headed section per data
/// source: the report's own first, then one per item, labelled Tabelle for a table and Liste for
/// anything else. Each data source is turned into rows. An SqlDataSource runs its query, binding
/// each query parameter to a report parameter's value; a string or a single object gives one row;
/// any other enumerable gives one row per element. A failing data source adds an error line and an
/// entry to errors, and the remaining sections are still built. Values are formatted in German
/// culture.
/// </summary>
internal enum LineStyle { Title, Heading, Text, Error }

internal sealed record Line(string Text, int Indent = 0, LineStyle Style = LineStyle.Text);

internal static class ReportText
{
	private static readonly CultureInfo German = CultureInfo.GetCultureInfo("de-DE");

	public static List<Line> Build(Report report, string documentTitle, List<Exception> errors)
	{
		var lines = new List<Line>();
		if (!string.IsNullOrEmpty(documentTitle))
			lines.Add(new(documentTitle, 0, LineStyle.Title));
		if (!string.IsNullOrEmpty(report.Title) && report.Title != documentTitle)
			lines.Add(new(report.Title, 0, documentTitle == null ? LineStyle.Title : LineStyle.Heading));

		if (report.ReportParameters.Count > 0)
		{
			lines.Add(new("Parameter", 0, LineStyle.Heading));
			foreach (var p in report.ReportParameters)
				lines.Add(new($"{p.Name}: {FormatValue(p.Value)}", 1));
		}

		AddDataSource(lines, "Daten", report.DataSource, report, errors);
		foreach (var item in report.Items)
			AddDataSource(lines, $"{(item is Table ? "Tabelle" : "Liste")} {item.Name}", item.DataSource, report, errors);

		return lines;
	}

	private static void AddDataSource(List<Line> lines, string heading, object dataSource, Report report, List<Exception> errors)
	{
		lines.Add(new(heading, 0, LineStyle.Heading));
		try
		{
			var rows = Rows(dataSource, report);
			if (rows.Count == 0)
				lines.Add(new("(keine Daten)", 1));
			foreach (var row in rows)
				AddRow(lines, row, 1);
		}
		catch (Exception ex)
		{
			errors.Add(new InvalidOperationException($"{heading}: {ex.Message}", ex));
			lines.Add(new($"Fehler: {ex.Message}", 1, LineStyle.Error));
		}
	}

	private static List<object> Rows(object dataSource, Report report) => dataSource switch
	{
		null => [],
		SqlDataSource sql => RunQuery(sql, report),
		string s => [s],
		IEnumerable e => e.Cast<object>().ToList(),
		_ => [dataSource]
	};

	// ---- SqlDataSource ----

	private static List<object> RunQuery(SqlDataSource ds, Report report)
	{
		if (string.IsNullOrWhiteSpace(ds.ConnectionString))
			throw new InvalidOperationException("The SqlDataSource has no connection string.");

		using var connection = GetFactory(ds.ProviderName).CreateConnection()!;
		connection.ConnectionString = ds.ConnectionString;
		connection.Open();

		using var command = connection.CreateCommand();
		command.CommandText = ds.SelectCommand;
		foreach (var p in ds.Parameters)
		{
			// A query parameter takes the value of the report parameter of the same name (or the one it names).
			var parameter = command.CreateParameter();
			parameter.ParameterName = p.Name;
			parameter.Value = report.ReportParameters[p.ReportParameter ?? p.Name.TrimStart('@', ':', '$')].Value ?? DBNull.Value;
			command.Parameters.Add(parameter);
		}

		var rows = new List<object>();
		using var reader = command.ExecuteReader();
		while (reader.Read())
		{
			var row = new List<KeyValuePair<string, object>>();
			for (int i = 0; i < reader.FieldCount; i++)
				row.Add(new(reader.GetName(i), reader.IsDBNull(i) ? null : reader.GetValue(i)));
			rows.Add(row);
		}
		return rows;
	}

	/// <summary>
	/// The provider registered under the definition's ProviderName (DbProviderFactories), else
	/// Microsoft.Data.SqlClient for the SQL Server provider names.
	/// </summary>
	private static DbProviderFactory GetFactory(string providerName)
	{
		if (!string.IsNullOrEmpty(providerName) && DbProviderFactories.TryGetFactory(providerName, out var factory))
			return factory;
		if (string.IsNullOrEmpty(providerName) || providerName is "System.Data.SqlClient" or "Microsoft.Data.SqlClient")
			return Microsoft.Data.SqlClient.SqlClientFactory.Instance;
		throw new InvalidOperationException($"The data provider '{providerName}' is not registered.");
	}

	// ---- rows ----

	private static void AddRow(List<Line> lines, object row, int indent)
	{
		if (IsScalar(row))
		{
			lines.Add(new(FormatValue(row), indent));
			return;
		}

		var parts = new List<string>();
		var nested = new List<(string Name, List<object> Items)>();
		foreach (var (name, value) in Members(row))
		{
			if (value is IEnumerable e && value is not string && value is not byte[])
			{
				var items = e.Cast<object>().ToList();
				if (items.All(IsScalar))
					parts.Add($"{name}: {string.Join(", ", items.Select(FormatValue))}");
				else
					nested.Add((name, items));
			}
			else
			{
				parts.Add($"{name}: {FormatMember(value)}");
			}
		}
		lines.Add(new(string.Join(" | ", parts), indent));

		// Nested lists: one line per element below the row, with the element's plain values.
		foreach (var (name, items) in nested)
			for (int i = 0; i < items.Count; i++)
				lines.Add(new($"{name}[{i}]: {Shallow(items[i])}", indent + 1));
	}

	private static IEnumerable<(string Name, object Value)> Members(object row)
	{
		if (row is IEnumerable<KeyValuePair<string, object>> columns)
		{
			foreach (var c in columns)
				yield return (c.Key, c.Value);
			yield break;
		}

		foreach (var p in row.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
		{
			if (!p.CanRead || p.GetIndexParameters().Length > 0)
				continue;
			object value;
			try
			{
				value = p.GetValue(row);
			}
			catch (TargetInvocationException ex)
			{
				value = $"#Fehler ({ex.InnerException?.Message})";
			}
			yield return (p.Name, value);
		}
	}

	/// <summary>The plain values of an object, nested objects and lists left out.</summary>
	private static string Shallow(object value)
	{
		if (IsScalar(value))
			return FormatValue(value);
		return string.Join(", ", Members(value)
			.Where(m => IsScalar(m.Value))
			.Select(m => $"{m.Name}: {FormatValue(m.Value)}"));
	}

	private static string FormatMember(object value) => value switch
	{
		byte[] bytes => $"({bytes.Length} Bytes)",
		_ when IsScalar(value) => FormatValue(value),
		_ => "{" + Shallow(value) + "}"
	};

	private static bool IsScalar(object value) =>
		value == null || value is string || value is char || value is decimal || value is DateTime || value is DateTimeOffset
		|| value is DateOnly || value is TimeOnly || value is TimeSpan || value is Guid || value is Enum
		|| value.GetType().IsPrimitive;

	private static string FormatValue(object value) => value switch
	{
		null => "",
		bool b => b ? "ja" : "nein",
		DateTime d => d.ToString(d.TimeOfDay == TimeSpan.Zero ? "dd.MM.yyyy" : "dd.MM.yyyy HH:mm", German),
		IFormattable f => f.ToString(null, German),
		_ => value.ToString()
	};
}
