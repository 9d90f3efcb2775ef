using JALREVIO.Shared.Entities;
using System.Text.Json.Serialization;

/// <summary>
/// Represents the DTO for viewing a SubArea of a checklist with its checkpoints
/// </summary>

namespace JALREVIO.Shared.DTOs
{
  /// <summary>
  /// Groups one sub-area's counters with the checkpoints that belong to it.
  /// </summary>
  public class ChecklistSubAreaDTO
  {
    public ChecklistAreasDTO? ChecklistAreasDTO { get; set; }
    public List<Checkpoint> Checkpoints { get; set; } = new();

  }
}
