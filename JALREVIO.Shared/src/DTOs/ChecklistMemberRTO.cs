/*
 * Pairs a checklist member's description with the text of their role.
 */
namespace JALREVIO.Shared.DTOs
{
  public class ChecklistMemberRTO
  {
    public string? Description { get; set; }
    public string? MemberRoleDescription { get; set; }

  }
}
