/*
 * Holds one checklist row for list views: header fields, stored counters with derived open, work
 * and base counts, a precomputed scope text, and the areas and members used for display.
 */
using JALREVIO.Shared.Entities;

/// <summary>
/// Represents the DTO for viewing a checklist on list/liste views
/// </summary>

namespace JALREVIO.Shared.DTOs
{
  public class ChecklistListDTO : IId
  {
    public int Id { get; set; }
    public string? Version { get; set; }
    public bool IsCurrentVersion { get; set; }
    public ChecklistState State { get; set; }
    public string? No { get; set; }
    public int Scope { get; set; }
    public int? SubdivisionId { get; set; }
    public string? SubdivisionDescription { get; set; }
    public int? ResponsibleId { get; set; }
    public string? ResponsibleDescription { get; set; }
    public int? LocationId { get; set; }
    public string? TesteeDescription { get; set; }
    public string? TesteeAddress { get; set; }
    public int? PayingOfficeId { get; set; }
    public string? PayingOfficeDescription { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? TargetDate { get; set; }
    public string? Remark { get; set; }

    /// <summary>
    /// The area counts are stored, not counted from Areas, and nothing here checks them against
    /// that list.
    /// </summary>
    public int CntAllAreas { get; set; }
    public int CntWorkAreas { get; set; }
    public int CntAll { get; set; }
    public int CntOk { get; set; }
    public int CntFail { get; set; }
    public int CntOmit { get; set; }
    /// <summary>
    /// These have no JsonIgnore, so they are serialized, and when read back they are recomputed
    /// from the stored counts.
    /// </summary>
    public int CntOpen => CntBase - CntOk - CntFail;
    public int CntWork => CntOk + CntFail;
    public int CntBase => CntAll - CntOmit;

    public int? DepartmentId { get; set; }
    public string? DepartmentDescription { get; set; }

    /// <summary>
    /// Carried as text here, unlike ChecklistRTO, where the same property is excluded from JSON.
    /// </summary>
    public string? ScopeDescription { get; set; }
    public List<ChecklistAreasDTO> Areas { get; set; } = new();
    public List<ChecklistsMembers> ChecklistsMembers { get; set; } = new();

  }
}
