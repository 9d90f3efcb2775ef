namespace JALREVIO.Shared.Entities;

/// <summary>
/// Join between the company and a category.
/// </summary>
public class CompaniesCategories
{
  public int                          CompanyId      {get;set;}
  public int                          CategoryId     {get;set;}

  public Company?                     Company        {get;set;}
  public Category?                    Category       {get;set;}
}
