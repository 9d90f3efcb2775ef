/*
 * Dialog contract for showing a message with a default title, asking for confirmation with Radzen
 * ConfirmOptions, and displaying a file entry's image.
 */
using JALREVIO.Shared.FileEntries;
using Radzen;

namespace JALREVIO.Client.Helpers;

public interface IMessageBox
{
    Task Show(string message, string title = "Hinweis");
    Task<bool?> Confirm(string message, string title, ConfirmOptions opts);
    Task ShowImage(FileEntry fileEntry);
}
