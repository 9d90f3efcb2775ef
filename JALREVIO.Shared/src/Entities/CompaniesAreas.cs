namespace JALREVIO.Shared.Entities;

/// <summary>
/// Join of the company with an area; AreaDescription and AreaSort are copies of the area's values.
/// </summary>
public class CompaniesAreas
{
  public int                          CompanyId      {get;set;}
  public int                          AreaId         {get;set;}
  public int                          AreaSort       {get;set;}
  public string?                      AreaDescription {get;set;}

  public Company?                     Company        {get;set;}
  public Area?                        Area           {get;set;}
}
