namespace JALREVIO.Shared.FileEntries;

/// <summary>
/// File of a checklist or measure as read for reports and e-mails. Idx is the running index over
/// the sorted rows, ParentId the id of the owning row.
/// </summary>
public class AttachmentDTO
{
  public int                          Idx              {get;set;}
  public int                          Id               {get;set;}
  public int                          ParentId         {get;set;}
  public int                          Sort             {get;set;}
  public string?                      StorageLocation  {get;set;}
  public string?                      Variant1StorageLocation {get;set;}
  public string?                      Variant2StorageLocation {get;set;}
  public string?                      Description      {get;set;}
  public string?                      FileType         {get;set;}

  /// <summary>
  /// True when the MIME type is an image type ("image/...").
  /// </summary>
  public bool IsImage() => FileType?.StartsWith("image/", StringComparison.OrdinalIgnoreCase) == true;
}
