/*
 * Flat row of the effectiveness export. It holds the review's own fields, the scope of the
 * reviewed measures, lists of defect and measurement texts, and the fields of the follow-up
 * measure.
 */
using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.DTOs;

/// <summary>
/// Row of the effectiveness export. ResultingMeasure* are flattened from the follow-up measure and
/// stay empty when there is none.
/// </summary>
public class EffectivenessExportDTO
{
    public int Id { get; set; }
    public string? No { get; set; }
    public EffectivenessState State { get; set; }
    public int? MeasuresScope { get; set; }
    public string? MeasuresSubdivisionDescription { get; set; }
    public string? MeasuresTesteeDescription { get; set; }
    public string? MeasuresTesteeAddress { get; set; }
    public string? ResponsibleDescription { get; set; }
    public DateTime? FinishedDate { get; set; }
    public string? Remark { get; set; }
    public MeasureRiskType? CompoundRisk { get; set; }
    /// <summary>
    /// Both lists start empty rather than null, so a row that gets no texts exports an empty list.
    /// </summary>
    public List<string> DefectDescriptions { get; set; } = new();
    public List<string> MeasurementDescriptions { get; set; } = new();
    public string? ResultingMeasureNo { get; set; }
    public string? ResultingMeasurement { get; set; }
    /// <summary>
    /// Nullable, unlike MeasureState in DefectExportDTO, so a missing follow-up measure leaves null
    /// rather than the enum's default value.
    /// </summary>
    public MeasureState? ResultingMeasureState { get; set; }
    public string? ResultingMeasureResponsibleDescription { get; set; }
    public string? ResultingMeasureExecutorDescription { get; set; }
    public DateTime? ResultingMeasureTargetDate { get; set; }
}
