namespace JALREVIO.Client.Pages.DefectsAndMeasures
{
    /// <summary>
    /// Close dialog of the measures pages: MeasureCloseDlg opened with the "Dto" parameter, which
    /// it fills in place before closing with true.
    /// </summary>
    public class CloseDialog : MeasureCloseDlg
    {
    }
}
