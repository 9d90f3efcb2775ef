/*
 * Flat row of the checklist defects report. Each row carries the defect's number and state, the
 * testee, the checkpoint's texts and last edit, and the measure's number, text and target date.
 */
using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.DTOs;

/// <summary>
/// Defect row of the checklist defects report; flattened from the defect, its checkpoint and its
/// measure.
/// </summary>
public class DefectRTO : IId
{
    /// <summary>
    /// Id satisfies IId.
    /// </summary>
    public int Id { get; set; }
    public string? No { get; set; }
    public DefectState State { get; set; }
    public string? TesteeDescription { get; set; }
    public string? TesteeAddress { get; set; }
    public string? CheckpointNo { get; set; }
    public string? CheckpointText { get; set; }
    public string? CheckpointDescription { get; set; }
    public string? CheckpointNotes { get; set; }
    public string? CheckpointHazard { get; set; }
    public string? CheckpointAction { get; set; }
    public string? CheckpointLegal { get; set; }
    public string? CheckpointLegal2 { get; set; }
    /// <summary>
    /// Nullable, unlike CheckpointLastEdit in DefectExportDTO, so an unset date stays null rather
    /// than DateTime.MinValue.
    /// </summary>
    public DateTime? CheckpointLastEdit { get; set; }
    public string? MeasureNo { get; set; }
    public string? MeasureMeasurement { get; set; }
    public DateTime? MeasureTargetDate { get; set; }
}
