namespace JALREVIO.Shared.Entities;

/// <summary>
/// Category of a site or of the company (facility, function, fire protection). Type is stored as
/// int. AreaId links the area that the category brings in.
/// </summary>
public class Category : IId
{
  public int                          Id               {get;set;}
  public string?                      Version          {get;set;}
  public string?                      No               {get;set;}
  public string?                      Description      {get;set;}
  public CategoryTypes                Type             {get;set;}
  public int                          Sort             {get;set;}
  public bool                         ForCompanies     {get;set;}
  public bool                         ForLocations     {get;set;}

  public int?                         AreaId           {get;set;}
  public Area?                        Area             {get;set;}

  public int?                         ParentCategoryId {get;set;}
  public Category?                    ParentCategory   {get;set;}

  public List<GlossaryEntry>          Glossary         {get;set;} = new();
}
