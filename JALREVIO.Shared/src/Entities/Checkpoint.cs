using System.ComponentModel.DataAnnotations.Schema;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// Answerable copy of a question inside a checklist. QuestionId keeps the source question without
/// a foreign key.
/// </summary>
public class Checkpoint : IId
{
  public int                          Id               {get;set;}
  public string?                      No               {get;set;}
  public string?                      Mainarea         {get;set;}
  public string?                      Text             {get;set;}
  public string?                      Description      {get;set;}
  public string?                      Hint             {get;set;}
  public string?                      Hazard           {get;set;}
  public string?                      Action           {get;set;}
  public string?                      Legal            {get;set;}
  public string?                      Legal2           {get;set;}
  public bool                         Omissible        {get;set;}

  public ResponseType?                Response         {get;set;}
  public string?                      Notes            {get;set;}
  public DateTime?                    LastEdit         {get;set;}

  public int                          AreaId           {get;set;}
  public Area?                        Area             {get;set;}
  public int?                         SubAreaId        {get;set;}
  public Area?                        SubArea          {get;set;}

  public int                          ChecklistId      {get;set;}
  public Checklist?                   Checklist        {get;set;}

  public int?                         QuestionId       {get;set;}

  // Not columns: set by the code that reads the checkpoints (Locked = its sub-area is included
  // as an area of its own); the two flags stay false until something sets them.
  [NotMapped]
  public bool                         Locked           {get;set;}
  [NotMapped]
  public bool                         IsFreeEvaluation {get;set;}
  [NotMapped]
  public bool                         IsAdditionalDefect {get;set;}

  public List<CheckpointsFileEntries> CheckpointsFileEntries {get;set;} = new();
  public List<GlossaryEntry>          Glossary         {get;set;} = new();
}
