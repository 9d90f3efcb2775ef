using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.FileEntries;

/// <summary>
/// Stored file. FileType holds the MIME type sent with the upload. Variant1StorageLocation is the
/// reduced copy of an image; UsageCounter counts the links that still use the file.
/// </summary>
public class FileEntry : IId
{
  public int                          Id               {get;set;}
  public string?                      Description      {get;set;}
  public string?                      DisplayFilename  {get;set;}
  public string?                      FileType         {get;set;}
  public DateTime?                    LastEdit         {get;set;}
  public int                          Sort             {get;set;}
  public string?                      StorageLocation  {get;set;}
  public string?                      Variant1StorageLocation {get;set;}
  public string?                      Variant2StorageLocation {get;set;}
  public int                          UsageCounter     {get;set;}

  /// <summary>
  /// True when the MIME type is an image type ("image/...").
  /// </summary>
  public bool IsImage() => FileType?.StartsWith("image/", StringComparison.OrdinalIgnoreCase) == true;
}
