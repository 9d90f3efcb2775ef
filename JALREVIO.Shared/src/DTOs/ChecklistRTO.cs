/*
 * Describes a checklist for read-only output, with related records as description strings and
 * nullable collections of checkpoints and members.
 */
using JALREVIO.Shared.Entities;
using System.Text.Json.Serialization;

namespace JALREVIO.Shared.DTOs
{
  /// <summary>
  /// Represents the RTO for viewing the description of a checklist
  /// </summary>
  public class ChecklistRTO : IId
  {
    public int Id { get; set; }
    public string? Version { get; set; }
    public string? No { get; set; }
    public string? Description { get; set; }
    public string? DepartmentDescription { get; set; }
    public string? SubdivisionDescription { get; set; }
    public string? PayingOfficeDescription { get; set; }
    public string? LocationDescription { get; set; }
    public ChecklistState State { get; set; }
    /// <summary>
    /// Nullable here, unlike the int Scope of the other checklist DTOs.
    /// </summary>
    public int? Scope { get; set; }
    public string? TesteeDescription { get; set; }
    public string? TesteeAddress { get; set; }
    public string? ResponsibleDescription { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? TargetDate { get; set; }
    public string? Remark { get; set; }

    /// <summary>
    /// Both collections lack initializers and may be null.
    /// </summary>
    public ICollection<CheckpointRTO>? Checkpoints { get; set; }
    public ICollection<ChecklistMemberRTO>? Members { get; set; }

    /// <summary>
    /// Excluded from JSON, so it is null after deserialization and has to be set on the receiving
    /// side.
    /// </summary>
    [JsonIgnore]
    public string? ScopeDescription { get; set; }

  }
}
