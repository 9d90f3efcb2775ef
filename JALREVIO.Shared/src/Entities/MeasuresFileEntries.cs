/*
 * Join row attaching a FileEntry to a Measure, optionally also naming a Defect through DefectId
 * and its navigation property.
 */
namespace JALREVIO.Shared.Entities;

using JALREVIO.Shared.FileEntries;

public class MeasuresFileEntries
{
  public int                          MeasureId     {get;set;}
  public int                          FileEntryId   {get;set;}

  public Measure?                     Measure       {get;set;}
  public FileEntry?                   FileEntry     {get;set;}
  public int?                         DefectId      {get;set;}
  public Defect?                      Defect        {get;set;}
}
