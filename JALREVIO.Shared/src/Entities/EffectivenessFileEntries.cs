/*
 * Join row linking an Effectiveness to a FileEntry by their ids, also carrying plain DefectId and
 * MeasureId values without navigation properties.
 */
using JALREVIO.Shared.FileEntries;

namespace JALREVIO.Shared.Entities;

public class EffectivenessFileEntries
{
  public int                          EffectivenessId  {get;set;}
  public int                          FileEntryId      {get;set;}

  public Effectiveness?               Effectiveness    {get;set;}
  public int?                         DefectId         {get;set;}
  public int?                         MeasureId        {get;set;}
  public FileEntry?                   FileEntry        {get;set;}
}
