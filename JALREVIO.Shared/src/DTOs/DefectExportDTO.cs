using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.DTOs;

/// <summary>
/// Row of the defect export. Checkpoint* and Measure* are flattened from the defect's checkpoint
/// and measure.
/// </summary>
public class DefectExportDTO
{
    public int Id { get; set; }
    public string? No { get; set; }
    public DefectState State { get; set; }
    public string? ChecklistNo { get; set; }
    public string? ChecklistSubdivisionDescription { get; set; }
    public string? TesteeDescription { get; set; }
    public string? TesteeAddress { get; set; }
    /// <summary>
    /// Not nullable, so a missing value shows up as DateTime.MinValue.
    /// </summary>
    public DateTime CheckpointLastEdit { get; set; }
    public string? CheckpointText { get; set; }
    public string? CheckpointNotes { get; set; }
    public string? CheckpointHazard { get; set; }
    public string? CheckpointAction { get; set; }
    public string? CheckpointLegal { get; set; }
    public string? MeasureNo { get; set; }
    /// <summary>
    /// Keeps its default value when the defect has no measure.
    /// </summary>
    public MeasureState MeasureState { get; set; }
    public DateTime? MeasureTargetDate { get; set; }
    public string? MeasureResponsibleDescription { get; set; }
}
