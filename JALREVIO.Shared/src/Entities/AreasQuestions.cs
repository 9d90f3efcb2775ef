namespace JALREVIO.Shared.Entities;

/// <summary>
/// Join between an area and a question. Weight belongs to the pair.
/// </summary>
public class AreasQuestions
{
  public int                          AreaId         {get;set;}
  public int                          QuestionId     {get;set;}
  public int                          Weight         {get;set;}

  public Area?                        Area           {get;set;}
  public Question?                    Question       {get;set;}
}
