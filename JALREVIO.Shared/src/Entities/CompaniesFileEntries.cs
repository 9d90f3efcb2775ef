using JALREVIO.Shared.FileEntries;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// Join between the company and an attached file.
/// </summary>
public class CompaniesFileEntries
{
  public int                          CompanyId      {get;set;}
  public int                          FileEntryId    {get;set;}

  public Company?                     Company        {get;set;}
  public FileEntry?                   FileEntry      {get;set;}
}
