/*
 * Carries a checklist for editing, with testee data, counters and child lists of checkpoints,
 * areas, members and free-evaluation areas, and validates it. The "Tab0" rule set checks the first
 * step of a stepped form only while DisplayStep is 0, and the "All" rule set applies the same
 * checks regardless of step. TesteeScope decides whether a paying office or a building must be
 * selected.
 */
using FluentValidation;
using JALREVIO.Shared.Entities;
using System.Text.Json.Serialization;

/// <summary>
/// Represents the Dtos for Checklist
/// </summary>
namespace JALREVIO.Shared.DTOs
{
  /// <summary>
  /// Represents the DTO for viewing a checklist
  /// </summary>
  public class ChecklistDTO : IId
  {
    #region "public properties"

    public int Id { get; set; }
    public string? Version { get; set; }
    public bool IsCurrentVersion { get; set; }
    public ChecklistState State { get; set; }
    public string? No { get; set; }
    public int Scope { get; set; }
    /// <summary>
    /// Only the payingoffice and building values trigger a required-id rule; other scopes need
    /// neither id.
    /// </summary>
    public TesteeScope TesteeScope { get; set;}
    public int? SubdivisionId { get; set; }
    public string? SubdivisionDescription { get; set; }
    public int? ResponsibleId { get; set; }
    public string? ResponsibleDescription { get; set; }
    public int? LocationId { get; set; }
    public LocationSelectDTO? LocationSelectDTO { get; set; } = default!;
    public string? TesteeDescription { get; set; }
    public string? TesteeAddress { get; set; }
    public int? PayingOfficeId { get; set; }
    public PayingOfficeSelectDTO? PayingOfficeSelectDTO { get; set; } = default!;
    public DateTime? StartDate { get; set; }
    public DateTime? TargetDate { get; set; }
    public string? Remark { get; set; }

    /// <summary>
    /// These counts are stored values set when the DTO is filled, not derived from the lists below.
    /// </summary>
    public int CntAllAreas { get; set; }
    public int CntWorkAreas { get; set; }
    public int CntAll { get; set; }
    public int CntOk { get; set; }
    public int CntFail { get; set; }
    public int CntOmit { get; set; }
    public int CntOpen => CntBase - CntOk - CntFail;
    public int CntWork => CntOk + CntFail;
    public int CntBase => CntAll - CntOmit;

    public int? DepartmentId { get; set; }
    public string? DepartmentDescription { get; set; }

    public List<Checkpoint> Checkpoints { get; set; } = new();
    public List<ChecklistAreasDTO> Areas { get; set; } = new();
    public List<ChecklistsMembers> ChecklistsMembers { get; set; } = new();
    public List<IncludedAreaDTO> FreeEvaluationAreas { get; set; } = new();


    /// <summary>
    /// Not serialized, so after a JSON round trip it is null and the Tab0 conditions on DisplayStep
    /// == 0 never hold.
    /// </summary>
    [JsonIgnore]
    public int? DisplayStep { get; set; }

    #endregion

  }
  public class ChecklistDTOValidator : AbstractValidator<ChecklistDTO>
  {
    public ChecklistDTOValidator()
    {
      // Both sets cap the remark at 4000 characters; a missing id fails NotEmpty only for the
      // matching TesteeScope.
      RuleSet("Tab0", () =>
      {
        // Step 1
        RuleFor(Q => Q.Remark).MaximumLength(4000).WithName("Bemerkung");

        RuleFor(Q => Q.PayingOfficeId)
        .NotEmpty()
        .WithName("Geschäftsstelle")
        .When(Q => Q.DisplayStep == 0 && Q.TesteeScope == TesteeScope.payingoffice);

        RuleFor(Q => Q.LocationId)
        .NotEmpty()
        .WithName("Gebäude")
        .When(Q => Q.DisplayStep == 0 && Q.TesteeScope == TesteeScope.building);
      });

      // Used when the whole checklist is checked; the id rules in this set ignore DisplayStep.
      RuleSet("All", () =>
      {
        RuleFor(Q => Q.Remark).MaximumLength(4000).WithName("Bemerkung");

        RuleFor(Q => Q.PayingOfficeId)
      .NotEmpty()
      .WithName("Geschäftsstelle")
      .When(Q => Q.TesteeScope == TesteeScope.payingoffice);

        RuleFor(Q => Q.LocationId)
        .NotEmpty()
        .WithName("Gebäude")
        .When(Q => Q.TesteeScope == TesteeScope.building);
      });
    }
  }
}
