using JALREVIO.Shared.FileEntries;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// Join between a checkpoint and an attached file.
/// </summary>
public class CheckpointsFileEntries
{
  public int                          CheckpointId   {get;set;}
  public int                          FileEntryId    {get;set;}

  public Checkpoint?                  Checkpoint     {get;set;}
  public FileEntry?                   FileEntry      {get;set;}
}
