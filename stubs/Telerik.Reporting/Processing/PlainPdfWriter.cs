// Stand-in for Telerik Reporting (renderer), not the real product: writes text lines as a plain PDF through PDFsharp.
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Telerik.Reporting.Processing;

internal static class PlainPdfWriter
{
	private const string FontFamily = "StandIn";
	private const double Margin = 40;

	static PlainPdfWriter()
	{
		// PDFsharp needs a font resolver where no system fonts are used; the fonts come from PdfSharp.WPFonts.
		GlobalFontSettings.FontResolver ??= new PackagedFontResolver();
	}

	public static byte[] Write(List<Line> lines, string title, string author, string producer)
	{
		using var document = new PdfDocument();
		document.Info.Title = title ?? "";
		document.Info.Author = author ?? "";
		document.Info.Creator = producer ?? "";

		var fonts = new Dictionary<LineStyle, XFont>
		{
			[LineStyle.Title] = new(FontFamily, 14, XFontStyleEx.Bold),
			[LineStyle.Heading] = new(FontFamily, 10.5, XFontStyleEx.Bold),
			[LineStyle.Text] = new(FontFamily, 9, XFontStyleEx.Regular),
			[LineStyle.Error] = new(FontFamily, 9, XFontStyleEx.Bold)
		};

		PdfPage page = null;
		XGraphics gfx = null;
		double y = 0;
		void NewPage()
		{
			gfx?.Dispose();
			page = document.AddPage();
			page.Size = PdfSharp.PageSize.A4;
			gfx = XGraphics.FromPdfPage(page);
			y = Margin;
		}
		NewPage();

		foreach (var line in lines)
		{
			var font = fonts[line.Style];
			double lineHeight = font.Size * 1.35;
			double x = Margin + line.Indent * 14;
			double width = page.Width.Point - Margin - x;
			if (line.Style is LineStyle.Title or LineStyle.Heading)
				y += font.Size * 0.6;

			foreach (var part in Wrap(gfx, line.Text, font, width))
			{
				if (y + lineHeight > page.Height.Point - Margin)
					NewPage();
				gfx.DrawString(part, font, line.Style == LineStyle.Error ? XBrushes.DarkRed : XBrushes.Black, x, y, XStringFormats.TopLeft);
				y += lineHeight;
			}
		}
		gfx.Dispose();

		using var stream = new MemoryStream();
		document.Save(stream, false);
		return stream.ToArray();
	}

	/// <summary>Breaks a line at spaces (or inside an over-long word) so each part fits the width.</summary>
	private static IEnumerable<string> Wrap(XGraphics gfx, string text, XFont font, double width)
	{
		text = (text ?? "").Replace("\r", "").Replace('\t', ' ');
		foreach (var paragraph in text.Split('\n'))
		{
			var current = "";
			foreach (var word in paragraph.Split(' '))
			{
				var candidate = current.Length == 0 ? word : current + " " + word;
				if (gfx.MeasureString(candidate, font).Width <= width)
				{
					current = candidate;
					continue;
				}
				if (current.Length > 0)
					yield return current;
				current = word;
				while (current.Length > 1 && gfx.MeasureString(current, font).Width > width)
				{
					int n = current.Length - 1;
					while (n > 1 && gfx.MeasureString(current[..n], font).Width > width)
						n--;
					yield return current[..n];
					current = current[n..];
				}
			}
			yield return current;
		}
	}

	/// <summary>Gives every family the regular or bold face shipped in PdfSharp.WPFonts.</summary>
	private sealed class PackagedFontResolver : IFontResolver
	{
		public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) =>
			new(bold ? "StandIn-Bold" : "StandIn-Regular");

		public byte[] GetFont(string faceName) =>
			faceName == "StandIn-Bold" ? PdfSharp.WPFonts.FontDataHelper.SegoeWPBold : PdfSharp.WPFonts.FontDataHelper.SegoeWP;
	}
}
