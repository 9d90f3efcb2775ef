using JALREVIO.Shared.FileEntries;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// Join between a defect and an attached file.
/// </summary>
public class DefectsFileEntries
{
  public int                          DefectId       {get;set;}
  public int                          FileEntryId    {get;set;}

  public Defect?                      Defect         {get;set;}
  public FileEntry?                   FileEntry      {get;set;}
}
