/*
 * Holds the organisation's master data: address, responsible person, department, last-check data
 * and a remark. It also has join lists for categories, included areas and attached files, which
 * start empty.
 */
namespace JALREVIO.Shared.Entities;

/// <summary>
/// The organisation itself (table Company, a single row with Id 1).
/// </summary>
public class Company : IId, IDepartment
{
  public int                          Id               {get;set;}
  public string?                      Version          {get;set;}
  public string?                      Description      {get;set;}
  public string?                      StreetAddress    {get;set;}
  public string?                      ZipAddress       {get;set;}
  public string?                      CityAddress      {get;set;}

  public int?                         ResponsibleId    {get;set;}
  public Person?                      Responsible      {get;set;}

  public int?                         DepartmentId     {get;set;}
  public Department?                  Department       {get;set;}

  public DateTime?                    LastCheck        {get;set;}
  /// <summary>
  /// LastChecklistId is a bare key with no navigation property to the checklist.
  /// </summary>
  public int?                         LastChecklistId  {get;set;}
  public string?                      Remark           {get;set;}

  public List<CompaniesCategories>    CompaniesCategories {get;set;} = new();
  /// <summary>
  /// Named IncludedAreas, but its rows are CompaniesAreas joins, which also carry a copied area
  /// description and sort.
  /// </summary>
  public List<CompaniesAreas>         IncludedAreas    {get;set;} = new();
  public List<CompaniesFileEntries>   CompaniesFileEntries {get;set;} = new();
}
