namespace JALREVIO.Shared.Entities;

/// <summary>
/// Member of a checklist team. The role is optional.
/// </summary>
public class ChecklistsMembers
{
  public int                          ChecklistId    {get;set;}
  public int                          PersonId       {get;set;}
  public int?                         MemberRoleId   {get;set;}

  public Checklist?                   Checklist      {get;set;}
  public Person?                      Person         {get;set;}
  public MemberRole?                  MemberRole     {get;set;}
}
