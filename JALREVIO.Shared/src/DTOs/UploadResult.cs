/*
 * Outcome of one file upload: success flag, shown name, storage location, file kind and error
 * code.
 */
namespace JALREVIO.Shared.DTOs;
public class UploadResult
{
    public bool   Uploaded         { get; set; }
    public string DisplayFilename  { get; set; }
    public string StorageLocation  { get; set; }
    public string FileType         { get; set; } // fire or default
    public int    ErrorCode        { get; set; }
}
