/*
 * Records one defect with its state, the checkpoint it came from, the testee it concerns and an
 * optional linked measure. Attached files link through DefectsFileEntries rows.
 */
namespace JALREVIO.Shared.Entities;

/// <summary>
/// Defect raised when a checklist is closed, one per failed checkpoint. Testee* are copies.
/// </summary>
public class Defect : IId, IDepartment
{
  public int                          Id               {get;set;}
  public string?                      No               {get;set;}
  public DefectState                  State            {get;set;}
  public int                          Scope            {get;set;}

  /// <summary>
  /// Non-nullable: every defect points to a checkpoint, unlike its other links.
  /// </summary>
  public int                          CheckpointId     {get;set;}
  public Checkpoint?                  Checkpoint       {get;set;}

  /// <summary>
  /// Location and paying office are both optional keys.
  /// </summary>
  public int?                         LocationId       {get;set;}
  public Location?                    Location         {get;set;}

  public int?                         PayingOfficeId   {get;set;}
  public PayingOffice?                PayingOffice     {get;set;}

  public string?                      TesteeDescription {get;set;}
  public string?                      TesteeAddress    {get;set;}

  /// <summary>
  /// Null while no measure is linked to the defect.
  /// </summary>
  public int?                         MeasureId        {get;set;}
  public Measure?                     Measure          {get;set;}

  public int?                         DepartmentId     {get;set;}
  public Department?                  Department       {get;set;}

  public List<DefectsFileEntries>     DefectsFileEntries {get;set;} = new();
}
