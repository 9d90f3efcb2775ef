namespace JALREVIO.Shared.Entities;

/// <summary>
/// Kind of checklist (table AreaScopes). TesteeScope tells what is inspected; HasDerivedAreas marks
/// scopes whose areas come from the testee instead of being picked.
/// </summary>
public class AreaScope : IId
{
  public int                          Id               {get;set;}
  public string?                      Description      {get;set;}
  public int                          Sort             {get;set;}
  public TesteeScope                  TesteeScope      {get;set;}
  public bool                         HasDerivedAreas  {get;set;}
}
