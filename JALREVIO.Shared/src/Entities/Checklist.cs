/*
 * Stores one risk assessment together with its team, included areas and answerable checkpoints.
 * Each foreign key sits next to a nullable navigation property. The three collections start empty,
 * so code can add to them without a null check.
 */
namespace JALREVIO.Shared.Entities;

/// <summary>
/// Risk assessment (Gefährdungsbeurteilung). The Cnt* fields are stored totals, kept in step by
/// the code that writes checkpoints. Testee* are copies taken from the testee.
/// </summary>
public class Checklist : IId, IDepartment
{
  public int                          Id               {get;set;}
  public string?                      Version          {get;set;}
  public string?                      No               {get;set;}
  public ChecklistState               State            {get;set;}
  /// <summary>
  /// Scope is a plain int with no navigation property, unlike the linked rows below.
  /// </summary>
  public int                          Scope            {get;set;}

  /// <summary>
  /// Subdivision, location and paying office are all optional keys; the type itself requires none
  /// of them to be set.
  /// </summary>
  public int?                         SubdivisionId    {get;set;}
  public Subdivision?                 Subdivision      {get;set;}

  public int?                         ResponsibleId    {get;set;}
  public Person?                      Responsible      {get;set;}

  public int?                         LocationId       {get;set;}
  public Location?                    Location         {get;set;}

  public int?                         PayingOfficeId   {get;set;}
  public PayingOffice?                PayingOffice     {get;set;}

  public string?                      TesteeDescription {get;set;}
  public string?                      TesteeAddress    {get;set;}

  public DateTime?                    StartDate        {get;set;}
  public DateTime?                    TargetDate       {get;set;}
  public DateTime?                    FinishedDate     {get;set;}
  public string?                      Remark           {get;set;}

  /// <summary>
  /// CntAll, CntOk, CntFail and CntOmit have per-area counterparts with the same names in
  /// ChecklistsAreas.
  /// </summary>
  public int                          CntAllAreas      {get;set;}
  public int                          CntWorkAreas     {get;set;}
  public int                          CntAll           {get;set;}
  public int                          CntOk            {get;set;}
  public int                          CntFail          {get;set;}
  public int                          CntOmit          {get;set;}

  /// <summary>
  /// Nullable, like DepartmentId in the other types shown here that implement IDepartment.
  /// </summary>
  public int?                         DepartmentId     {get;set;}
  public Department?                  Department       {get;set;}

  /// <summary>
  /// Members and areas are join rows; checkpoints belong to this checklist through their
  /// ChecklistId.
  /// </summary>
  public List<ChecklistsAreas>        ChecklistsAreas  {get;set;} = new();
  public List<ChecklistsMembers>      ChecklistsMembers {get;set;} = new();
  public List<Checkpoint>             Checkpoints      {get;set;} = new();
}
