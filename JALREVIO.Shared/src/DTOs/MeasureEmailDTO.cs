/*
 * Defines three flat shapes of a measure: one for export, one for reading and display, and one for
 * building e-mails. Linked people, offices and effectiveness records appear as ids next to
 * ready-made description text, not as nested entities. The read and e-mail shapes derive state
 * text, risk text and a risk sort key on demand, and JsonIgnore keeps these out of payloads. The
 * e-mail shape also holds per-recipient addresses, send flags and a link.
 */
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using System.Text.Json.Serialization;
using JALREVIO.Shared.Helpers;

namespace JALREVIO.Shared.DTOs;

/// <summary>
/// In the export shape, scope, probability, impact and risk are nullable, and testees, addresses
/// and defects are reduced to plain strings.
/// </summary>
public class MeasureExportDTO : IId
{
    public int Id { get; set; }
    public string No { get; set; }
    public MeasureState State { get; set; }
    public int? Scope { get; set; }
    
    public MeasureProbabilityType? Probability { get; set; }
    public MeasureImpactType? Impact { get; set; }
    public MeasureRiskType? Risk { get; set; }    

    public string? SubdivisionDescription { get; set; }
    public int? LocationId { get; set; }

    // Paying Office related
    public int? PayingOfficeId { get; set; }
    public string? PayingOfficeDescription { get; set; }

    public int? ResponsibleId { get; set; }
    public string? ResponsibleDescription { get; set; }

    public int? ExecutorId { get; set; }
    public string? ExecutorDescription { get; set; }
    public string? CopyToDescription { get; set; }

    public string? Measurement { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? TargetDate { get; set; }
    public DateTime? FinishedDate { get; set; }
    public string? Remark { get; set; }
    public string? FinishedRemark { get; set; }

    public int? FinishedExecutorId { get; set; }
    public string? FinishedExecutorDescription { get; set; }

    public int? FinishedResponsibleId { get; set; }
    public string? FinishedResponsibleDescription { get; set; }
    public string? FinishedCopyToDescription { get; set; }

    public string? CreatingEffectivenessNo { get; set; }
    public string? CreatingEffectivenessResponsibleDescription { get; set; }
    public string? CreatingEffectivenessReason { get; set; }
    /// <summary>
    /// The lists start empty rather than null, so consumers can enumerate them without checks.
    /// </summary>
    public List<string> TesteeDescriptions { get; set; } = new();
    public List<string> TesteeAddresses { get; set; } = new();
    public List<string> DefectDescriptions { get; set; } = new();
}

/// <summary>
/// Read shape of a measure, with single testee and location texts and nested defect and attachment
/// lists.
/// </summary>
public class MeasureRTO : IId
{
    public int Id { get; set; }
    public string No { get; set; }
    [JsonIgnore]
    public string StateDescription => State.ToString();
    public MeasureState State { get; set; }
    [JsonIgnore]
    public string RiskDescription => Risk.GetDescription();
    [JsonIgnore]
    public int RiskSort => ((int?)Risk).GetValueOrDefault(-1);
    public MeasureRiskType Risk { get; set; }
    public int Scope { get; set; }
    /// <summary>
    /// Unlike the computed texts, this one has a setter but is still JsonIgnore. A value set before
    /// serializing does not travel, so it must be filled again after deserialization.
    /// </summary>
    [JsonIgnore]
    public string ScopeDescription { get; set; }

    public string? SubdivisionDescription { get; set; }
    public string? TesteeDescription { get; set; }
    public string? TesteeAddress { get; set; }

    public int? LocationId { get; set; }
    public string? LocationDescription { get; set; }
    public string? LocationAddress { get; set; }
    
    public int? PayingOfficeId { get; set; }
    public string? PayingOfficeDescription { get; set; }

    public int? ResponsibleId { get; set; }
    public string? ResponsibleDescription { get; set; }

    public int? ExecutorId { get; set; }
    public string? ExecutorDescription { get; set; }

    public string? Measurement { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? TargetDate { get; set; }
    public DateTime? FinishedDate { get; set; }
    public string? Remark { get; set; }
    public string? FinishedRemark { get; set; }

    public int? FinishedExecutorId { get; set; }
    public string? FinishedExecutorDescription { get; set; }

    public int? FinishedResponsibleId { get; set; }
    public string? FinishedResponsibleDescription { get; set; }

    public string? CreatingEffectivenessNo { get; set; }
    public string? CreatingEffectivenessResponsibleDescription { get; set; }
    public string? CreatingEffectivenessReason { get; set; }

    public string? EffectivenessNo { get; set; }
    public string? EffectivenessResultDescription { get; set; }
    public string? EffectivenessResponsibleDescription { get; set; }
    public string? EffectivenessReason { get; set; }
    public DateTime? EffectivenessFinishedDate { get; set; }
    /// <summary>
    /// ImageRTOs holds AttachmentDTO items; both lists start empty.
    /// </summary>
    public List<DefectDTO> DefectDTOs { get; set; } = new();
    public List<AttachmentDTO> ImageRTOs { get; set; } = new();
}

/// <summary>
/// E-mail shape: mirrors the read shape and adds copy-to recipients, an e-mail address per
/// recipient role, send flags, a deep link and full testee objects.
/// </summary>
public class MeasureEmailDTO : IId
{
    public int Id { get; set; }
    public string No { get; set; }
    /// <summary>
    /// These are the same derived, non-serialized texts and sort key as in the read shape, computed
    /// the same way.
    /// </summary>
    [JsonIgnore]
    public string StateDescription => State.ToString();
    public MeasureState State { get; set; }
    [JsonIgnore]
    public string RiskDescription => Risk.GetDescription();
    [JsonIgnore]
    public int RiskSort => ((int?)Risk).GetValueOrDefault(-1);
    public MeasureRiskType Risk { get; set; }
    public int Scope { get; set; }
    [JsonIgnore]
    public string ScopeDescription { get; set; }

    public string? SubdivisionDescription { get; set; }
    public string? TesteeDescription { get; set; }
    public string? TesteeAddress { get; set; }

    public int? LocationId { get; set; }
    public string? LocationDescription { get; set; }
    public string? LocationAddress { get; set; }

    public int? PayingOfficeId { get; set; }
    public string? PayingOfficeDescription { get; set; }

    public int? ResponsibleId { get; set; }
    public string? ResponsibleDescription { get; set; }
    /// <summary>
    /// Each recipient role keeps its id, display text and e-mail address side by side, both for the
    /// open measure and for the finished fields further down.
    /// </summary>
    public string? ResponsibleEmail { get; set; }

    public int? ExecutorId { get; set; }
    public string? ExecutorDescription { get; set; }
    public string? ExecutorEmail { get; set; }

    public int? CopyToId { get; set; }
    public string? CopyToDescription { get; set; }
    public string? CopyToEmail { get; set; }

    public string? Measurement { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? TargetDate { get; set; }
    public DateTime? FinishedDate { get; set; }
    public string? Remark { get; set; }
    public string? FinishedRemark { get; set; }

    public int? FinishedExecutorId { get; set; }
    public string? FinishedExecutorDescription { get; set; }
    public string? FinishedExecutorEmail { get; set; }

    public int? FinishedResponsibleId { get; set; }
    public string? FinishedResponsibleDescription { get; set; }
    public string? FinishedResponsibleEmail { get; set; }
    public int? FinishedCopyToId { get; set; }
    public string? FinishedCopyToDescription { get; set; }
    public string? FinishedCopyToEmail { get; set; }

    /// <summary>
    /// Only this shape carries the id of the effectiveness record the measure creates, next to its
    /// number, responsible person and reason.
    /// </summary>
    public int? CreatingEffectivenessId { get; set; }
    public string? CreatingEffectivenessNo { get; set; }
    public string? CreatingEffectivenessResponsibleDescription { get; set; }
    public string? CreatingEffectivenessReason { get; set; }

    /// <summary>
    /// There is one flag per recipient role, plus the editor, who has no address field in this
    /// class.
    /// </summary>
    public bool SendEmailEditor { get; set; }
    public bool SendEmailExecutor { get; set; }
    public bool SendEmailResponsible { get; set; }
    public bool SendEmailCopyTo { get; set; }


    public string? DeepLink { get; set; }

    /// <summary>
    /// Testees are full DTOs here, unlike the string lists of the export shape; all three lists
    /// start empty.
    /// </summary>
    public List<TesteeDTO> Testees { get; set; } = new();
    public List<DefectDTO> DefectDTOs { get; set; } = new();
    public List<AttachmentDTO> Attachments { get; set; } = new();
}
