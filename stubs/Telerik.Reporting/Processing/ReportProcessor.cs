// Stand-in for Telerik Reporting (renderer), not the real product: renders a report to a plain PDF
// (no layout) holding the document title, the report's parameter values and the rows of its data sources.
using System.Collections;

namespace Telerik.Reporting.Processing;

public class ReportProcessor
{
	public RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo)
	{
		if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase))
			return RenderingResult.Failed(new NotSupportedException($"Rendering format '{format}' is not supported; the stand-in renders PDF only."));

		var report = (reportSource as InstanceReportSource)?.ReportDocument;
		if (report == null)
			return RenderingResult.Failed(new InvalidOperationException("The report source holds no report document."));

		string Info(string key) => deviceInfo?[key]?.ToString();

		var errors = new List<Exception>();
		try
		{
			var lines = ReportText.Build(report, Info("DocumentTitle"), errors);
			var bytes = PlainPdfWriter.Write(lines, Info("DocumentTitle") ?? report.Title, Info("DocumentAuthor"), Info("DocumentProducer"));
			return new RenderingResult { Errors = errors.ToArray(), DocumentBytes = bytes };
		}
		catch (Exception ex)
		{
			errors.Add(ex);
			return RenderingResult.Failed(errors.ToArray());
		}
	}
}

public class RenderingResult
{
	public bool HasErrors => Errors.Length > 0;

	public Exception[] Errors { get; internal init; } = [];

	public byte[] DocumentBytes { get; internal init; } = [];

	internal static RenderingResult Failed(params Exception[] errors) => new() { Errors = errors, DocumentBytes = [] };
}
