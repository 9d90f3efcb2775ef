/*
 * Holds a checklist's header data, flattened to description strings, together with its defects for
 * read-only display.
 */
using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.DTOs
{
  /// <summary>
  /// Represents the RTO for viewing the defects of a checklist
  /// </summary>
  public class ChecklistDefectsRTO : IId
  {
    public int Id { get; set; }
    public string? No { get; set; }
    public string? Description { get; set; }
    public string? DepartmentDescription { get; set; }
    public int Scope { get; set; }
    public int? SubdivisionId { get; set; }
    public string? SubdivisionDescription { get; set; }
    public string? TesteeDescription { get; set; }
    public string? TesteeAddress { get; set; }
    public string? ResponsibleDescription { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? TargetDate { get; set; }
    public string? Remark { get; set; }
    /// <summary>
    /// Has no initializer, so Defects stays null until assigned; readers must handle null as well
    /// as an empty list.
    /// </summary>
    public IList<DefectRTO>? Defects { get; set; }

  }
}
