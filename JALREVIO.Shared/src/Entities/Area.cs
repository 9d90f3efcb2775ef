namespace JALREVIO.Shared.Entities;

/// <summary>
/// Area (Prüfthema) of the reference catalogue. Sub-areas sit in the same table and are told apart
/// by IsSubArea. Scope is the id of the AreaScope the area belongs to.
/// </summary>
public class Area : IId
{
  public int                          Id               {get;set;}
  public string?                      Version          {get;set;}
  public string?                      No               {get;set;}
  public string?                      SubAreaNo        {get;set;}
  public string?                      Description      {get;set;}
  public bool                         IsSubArea        {get;set;}
  public int                          Scope            {get;set;}
  public int                          Sort             {get;set;}

  public List<AreasQuestions>         AreasQuestions   {get;set;} = new();
}
