using JALREVIO.Client.Helpers;

namespace JALREVIO.Client.Pages.WO;

/// <summary>
/// A file received from the server (e.g. an Excel export), ready to be saved in the browser.
/// </summary>
public class FileWrapper
{
    public string Name { get; set; } = "";
    public string Mimetype { get; set; } = "";
    public byte[] Content { get; set; } = [];

    /// <summary>
    /// Hands the file to the browser, which stores it in the download folder.
    /// </summary>
    public async Task SaveAs(JalrevioJs js)
    {
        await js.SaveAsFileAsync(Name, Convert.ToBase64String(Content));
    }
}
