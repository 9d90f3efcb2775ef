/*
 * Catalogue question with version, number, main area and several text fields capped at 2000
 * characters, two flags, an optional sub-area id, and lists of area links and glossary entries.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection.Metadata.Ecma335;
using System.Text.Json.Serialization;
using FluentValidation;

namespace JALREVIO.Shared.Entities;

public class Question : IId
{
  public int            Id              { get;set; }
  
  [MaxLength(10)]
  public string?        Version         { get;set; } // Referenzkatalog aus dem die Fragen kommt - also implizite Eigenschaft
  [MaxLength(50)]
  public string?        No              { get;set; }   // [Nr-Stellenkategorie].[Nr-Prüfthema].[Nr-Prüfliste].[Nr]
  [MaxLength(250)]
  public string?        Mainarea        { get;set; }   // Haupt-/Fachkomponente
  
  [MaxLength(2000)]
  public string?        Text            { get;set; }   // Frage
  [MaxLength(2000)]
  public string?        Description     { get;set; } // Beschreibung / Erläuterug
  [MaxLength(2000)]
  public string?        Hint            { get;set; }   // Hilfestellung
  [MaxLength(2000)]
  public string?        Hazard          { get;set; }   // Gefahr
  [MaxLength(2000)]
  public string?        Action          { get;set; }   // Mangel
  [MaxLength(2000)]
  public string?        Legal           { get;set; }   // Hinweise Rechtsvorschriften etc.
  [MaxLength(2000)]
  public string?        Legal2          { get;set; }   // Ergänzung zu Hinweise Rechtsvorschriften mit Verlinkung

  public bool           Omissible       { get;set; }
  public bool           MentalHealthRelated {get;set;}

  public int?           SubAreaId       {get;set;} // Teilkomponente

  /// <summary>
  /// Unlike the other entities, these lists are nullable and start null, so callers must create
  /// them before adding items.
  /// </summary>
  public List<AreasQuestions>?    AreasQuestions  {get; set;}
  /// <summary>
  /// By EF naming convention this pairs with GlossaryEntry.QuestionId, which holds the dependent
  /// side's foreign key.
  /// </summary>
  public List<GlossaryEntry>?     Glossary {get;set;}
}
