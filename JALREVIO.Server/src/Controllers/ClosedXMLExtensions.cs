/*
 * Adds chainable ClosedXML styling helpers: a header look with a frozen, colored first row for
 * worksheets, and wide wrapped columns for long text.
 */
using ClosedXML.Excel;

namespace JALREVIO.Server.Controllers;

public static class ClosedXMLExtensions
{
    public static IXLWorksheet InitJALREVIO(this IXLWorksheet sheet)
    {
        sheet.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
        // Freezing row 1 keeps the header row visible while scrolling.
        sheet.SheetView.FreezeRows(1);

        sheet.FirstRow().Style.Font.FontColor = XLColor.White;
        sheet.FirstRow().Style.Fill.BackgroundColor = XLColor.DarkSlateGray;

        return sheet;
    }

    public static IXLColumn MultilineJALREVIO(this IXLColumn column, int width = 150)
    {
        // The width defaults to 150 when the caller gives none.
        column.Width = width;
        column.Style.Alignment.WrapText = true;
        return column;
    }
}
