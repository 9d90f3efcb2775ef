namespace JALREVIO.Shared.Entities;

/// <summary>
/// Join between a checklist and an included area, with the per-area counts.
/// </summary>
public class ChecklistsAreas
{
  public int                          ChecklistId    {get;set;}
  public int                          AreaId         {get;set;}
  public int                          CntAll         {get;set;}
  public int                          CntOk          {get;set;}
  public int                          CntFail        {get;set;}
  public int                          CntOmit        {get;set;}

  public Checklist?                   Checklist      {get;set;}
  public Area?                        Area           {get;set;}
}
