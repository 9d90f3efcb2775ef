/*
 * Carries a checklist in flat form for export: related records appear only as ids and description
 * strings, and areas and members are reduced to lists of their descriptions.
 */
using System.Collections.Generic;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.DTOs
{
  public class ChecklistExportDTO : IId
  {
    public int Id { get; set; }
    public string? Version { get; set; }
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

    public int CntAllAreas { get; set; }
    public int CntWorkAreas { get; set; }
    public int CntAll { get; set; }
    public int CntOk { get; set; }
    public int CntFail { get; set; }
    public int CntOmit { get; set; }
    /// <summary>
    /// Without JsonIgnore, System.Text.Json writes these derived counts as read-only properties and
    /// recomputes them instead of reading them back; e.g. all 12, omitted 3, ok 4, fail 2 gives
    /// base 9, work 6 and open 3.
    /// </summary>
    public int CntOpen => CntBase - CntOk - CntFail;
    public int CntWork => CntOk + CntFail;
    public int CntBase => CntAll - CntOmit;

    public int? DepartmentId { get; set; }
    public string? DepartmentDescription { get; set; }

    public List<string> AreasDescriptions { get; set; } = new();
    public List<string> ChecklistsMembersDescriptions { get; set; } = new();
  }
}
