/*
 * Glossary term with its description. Optional foreign ids attach it to a question, paying-office
 * property, category or checkpoint, and Question and PayingOfficeProperty both expose lists of
 * these entries.
 */
using System.ComponentModel.DataAnnotations;

namespace JALREVIO.Shared.Entities;

public class GlossaryEntry : IId
{
  public int                          Id               {get;set;}

  public int?                         QuestionId       {get;set;} // OneToMany-Relationship
  public int?                         PayingOfficePropertyId {get;set;} // OneToMany-Relationship

  public int?                         CategoryId       {get;set;} // OneToMany-Relationship
  public int?                         CheckpointId      {get;set;} // OneToMany-Relationship
  
  public string?                       Word             {get;set;}
  public string?                       Description      {get;set;}
}
