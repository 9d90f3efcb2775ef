/*
 * Measure record optionally linked to a Location and a PayingOffice, with state, risk
 * classification, people in responsible, executor and copy roles, and schedule dates. A second set
 * of people and a remark are recorded at completion. It links separately to the Effectiveness
 * check it belongs to and to the one that created it, and carries lists of defects and attached
 * files.
 */
using System.ComponentModel.DataAnnotations;
using JALREVIO.Shared.FileEntries;

namespace JALREVIO.Shared.Entities;

public class Measure : IId
{
  public int                          Id               {get;set;}

  [MaxLength(50)]
  public string?                      No               {get;set;} // Controllingnummer

  /// <summary>
  /// State is non-nullable and defaults to the enum's zero value. Probability, Impact and Risk may
  /// stay null, so a measure can exist unclassified.
  /// </summary>
  public MeasureState                 State            {get;set;}
  public MeasureProbabilityType?      Probability      {get;set;}
  public MeasureImpactType?           Impact           {get;set;}
  public MeasureRiskType?             Risk             {get;set;}

  [MaxLength(250)]
  public  string?                     SubdivisionDescription {get;set;} // Snapshot im Zeitpunkt der Erstellung
  [MaxLength(250)]
  public  string?                     TesteeDescription {get;set;} // Snapshot im Zeitpunkt der Erstellung
  [MaxLength(600)]
  public  string?                     TesteeAddress {get;set;} // Zusammengesetzt aus Straße, PLZ und Stadt
  /// <summary>
  /// Same shape as Effectiveness.MeasuresScope: nullable, but 0 for newly built instances.
  /// </summary>
  public int?                         Scope            {get;set;}  = 0;

  public  int?                        LocationId        {get; set;}
  // Referenz auf die Stelle -> Zugriff auf relevanten Referenzkatalog über die
  // Schnittmenge zwischen Prüfthemen und Stellenkategorien
  public Location?                    Location          {get;set;}

  public int?                         PayingOfficeId   {get;set;}
  public PayingOffice?                PayingOffice     {get;set;} // Bezug zur Kasse

  public int?                         ResponsibleId    {get;set;}
  public Person?                      Responsible      {get;set;}  // Verantwortlich

  public int?                         ExecutorId       {get;set;}
  public Person?                      Executor         {get;set;}  // Ausführende Stelle

  public int?                         CopyToId         {get;set;}
  public Person?                      CopyTo           {get;set;} // Kopie an

  public  string?                     Measurement      {get;set;}
  public  DateTime?                   StartDate        {get;set;}
  public  DateTime?                   TargetDate       {get;set;}
  public  DateTime?                   FinishedDate     {get;set;}
  public  string?                     Remark           {get;set;}

  /// <summary>
  /// The Finished fields repeat the executor, responsible and copy roles as their own foreign keys.
  /// The people recorded at completion therefore stay separate from those set when the measure was
  /// planned, and changing one set leaves the other untouched.
  /// </summary>
  public  string?                     FinishedRemark   {get;set;}  

  public int?                         FinishedExecutorId {get;set;}
  public Person?                      FinishedExecutor {get;set;}  // Ausführende Stelle

  public int?                         FinishedResponsibleId {get;set;}
  public Person?                      FinishedResponsible   {get;set;}

  public int?                         FinishedCopyToId {get;set;}
  public Person?                      FinishedCopyTo   {get;set;} // Kopie an

  /// <summary>
  /// Two independent foreign keys to Effectiveness. Effectiveness also has two navigations to
  /// Measure (Measures and ResultingMeasure), so each pairing must be configured to the right key.
  /// Otherwise EF cannot tell them apart.
  /// </summary>
  public int?                         EffectivenessId  {get;set;}
  public Effectiveness?               Effectiveness    {get;set;}  // Wirksamkeitsprüfungsvorgang

  public int?                         CreatingEffectivenessId  {get;set;}
  public Effectiveness?               CreatingEffectiveness    {get;set;} // Wirksamkeitsprüfungsvorgang


  public List<Defect>                 Defects          {get;set;} = new();
  public List<MeasuresFileEntries>    MeasuresFileEntries {get;set;} = new();
}
