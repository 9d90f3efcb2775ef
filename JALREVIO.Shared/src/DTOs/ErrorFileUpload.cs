namespace JALREVIO.Shared.DTOs;

/// <summary>
/// Values of UploadResult.ErrorCode; 0 means no error. 3 and 4 are the numbers the upload log
/// names ("Err: 3", "Err: 4").
/// </summary>
public static class ErrorFileUpload
{
    public const int LengthZero              = 1;
    public const int ErrorCode3              = 3;
    public const int MaxAllowedFilesExceeded = 4;
}
