using System.Text.Json.Serialization;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.Helpers;

namespace JALREVIO.Shared.DTOs;

/// <summary>
/// Measure for lists and the measure wizard. The *Description and *Email fields are flattened from
/// the persons; the Effectiveness* and CreatingEffectiveness* fields from the two reviews. The
/// SendEmail* switches tell the server whom to notify on save.
/// </summary>
public class MeasureDTO : IId
{
    public int Id { get; set; }
    public string? No { get; set; }
    public MeasureState State { get; set; }
    /// <summary>
    /// German display text of State; not serialised.
    /// </summary>
    [JsonIgnore]
    public string StateDescription => State.GetDescription();

    public MeasureProbabilityType? Probability { get; set; }
    public MeasureImpactType? Impact { get; set; }
    public MeasureRiskType? Risk { get; set; }
    [JsonIgnore]
    public string RiskDescription => Risk.GetDescription();

    public int? Scope { get; set; }
    public string? SubdivisionDescription { get; set; }
    public string? TesteeDescription { get; set; }
    public string? TesteeAddress { get; set; }

    public int? LocationId { get; set; }
    public int? PayingOfficeId { get; set; }

    public string? EditorDescription { get; set; }

    public int? ResponsibleId { get; set; }
    public string? ResponsibleDescription { get; set; }
    public string? ResponsibleEmail { get; set; }

    public int? ExecutorId { get; set; }
    public string? ExecutorDescription { get; set; }
    public string? ExecutorEmail { get; set; }

    public int? CopyToId { get; set; }
    public string? CopyToDescription { get; set; }
    public string? CopyToEmail { get; set; }

    public string? Measurement { get; set; }
    /// <summary>
    /// Left empty by the mapping; for the client's own search.
    /// </summary>
    public string? SearchMeasurement { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? TargetDate { get; set; }
    public DateTime? FinishedDate { get; set; }
    public string? Remark { get; set; }
    public string? FinishedRemark { get; set; }

    public int? FinishedResponsibleId { get; set; }
    public string? FinishedResponsibleDescription { get; set; }
    public int? FinishedExecutorId { get; set; }
    public string? FinishedExecutorDescription { get; set; }
    public int? FinishedCopyToId { get; set; }
    public string? FinishedCopyToDescription { get; set; }

    public int? EffectivenessId { get; set; }
    public string? EffectivenessNo { get; set; }
    public string? EffectivenessStateDescription { get; set; }
    public DateTime? EffectivenessFinishedDate { get; set; }

    public int? CreatingEffectivenessId { get; set; }
    public string? CreatingEffectivenessNo { get; set; }
    public string? CreatingEffectivenessReason { get; set; }
    public string? CreatingEffectivenessResponsibleDescription { get; set; }

    public bool SendEmailEditor { get; set; }
    public bool SendEmailResponsible { get; set; }
    public bool SendEmailExecutor { get; set; }
    public bool SendEmailCopyTo { get; set; }

    /// <summary>
    /// Selection state in lists (e.g. measures picked for an effectiveness review).
    /// </summary>
    public bool Selected { get; set; } = false;

    /// <summary>
    /// DisplayStep is not serialised. Each side sets it itself, and the "Tab" rules depend on it.
    /// </summary>
    [JsonIgnore]
    public int? DisplayStep { get; set; }

    public List<DefectDTO> DefectDTOs { get; set; } = new();
    public List<MeasuresFileEntries> MeasuresFileEntries { get; set; } = new();
}
