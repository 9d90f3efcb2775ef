/*
 * Carries one area–question pairing with the question's number and description as text.
 */
namespace JALREVIO.Shared.DTOs
{
  public class AreaQuestionDTO
  {
    public int AreaId { get; set; } = default!;
    public int QuestionId { get; set; } = default!;
    public string? No { get; set; } = default!;
    public string? Description { get; set; } = default!;

  }
}
