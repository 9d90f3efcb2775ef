/*
 * Resolves stored file entries to strings, download URLs or streams, and uploads browser-picked
 * files.
 */
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Components.Forms;

namespace JALREVIO.Client.Repository;

public interface IFileRepo
{
    string GetFile(FileEntry fileEntry);

    public string GetDownloadUrl(FileEntry fileEntry);

    /// <summary>
    /// The result may be null.
    /// </summary>
    Task<Stream?> GetFileStream(FileEntry fileEntry);

    Task<UploadResult> SendFile(IBrowserFile file);
}
