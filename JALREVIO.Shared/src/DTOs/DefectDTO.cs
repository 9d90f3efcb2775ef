/*
 * Flattens a defect together with fields from its checkpoint, checklist and measure into one view
 * object, plus its file entries, a selection flag and a text form of its state.
 */
using System.Text.Json.Serialization;
using JALREVIO.Shared.Entities;

/// <summary>
/// Represents the Dtos for Defects
/// </summary>
namespace JALREVIO.Shared.DTOs
{
  /// <summary>
  /// Represents the DTO for viewing a defect
  /// </summary>
  public class DefectDTO : IId
  {
    #region "public properties"

    public int Id { get; set; }
    public string? No { get; set; }
    public DefectState State { get; set; }

    public int? DepartmentId { get; set; } = null;
    public string? DepartmentDescription { get; set; }
    public string? SubdivisionDescription { get; set; }
    public string? CheckpointNo { get; set; }
    public string? CheckpointText { get; set; }
    public string? DefectDescription { get; set; }
    public bool CheckpointIsFreeEvaluation { get; set; }
    public bool CheckpointIsAdditionalDefect { get; set; }
    public string? CheckpointDescription { get; set; }
    public string? CheckpointHazard { get; set; }
    public string? CheckpointAction { get; set; }
    public string? CheckpointLegal { get; set; }
    public string? CheckpointLegal2 { get; set; }
    public string? CheckpointNotes { get; set; }
    /// <summary>
    /// Unlike the nullable measure date, this is always a DateTime value, which defaults to
    /// DateTime.MinValue when not set.
    /// </summary>
    public DateTime CheckpointLastEdit { get; set; }
    public int ChecklistId { get; set; }
    public string? ChecklistNo { get; set; }
    public int Scope { get; set; }
    public string? TesteeDescription { get; set; }
    public string? TesteeAddress { get; set; }
    /// <summary>
    /// MeasureId can be null while MeasureState cannot, so when there is no measure, MeasureState
    /// holds the enum's default value.
    /// </summary>
    public int? MeasureId { get; set; }
    public string? MeasureNo { get; set; }
    public MeasureState MeasureState { get; set; }
    public string? MeasureMeasurement { get; set; }
    public string? MeasureResponsibleDescription { get; set; }
    public DateTime? MeasureTargetDate { get; set; }
    /// <summary>
    /// Serialized along with the data, since it lacks JsonIgnore.
    /// </summary>
    public bool Selected { get; set; } = false;
    public List<DefectsFileEntries> DefectsFileEntries { get; set; } = new();
    
    [JsonIgnore]
    public string? StateDescription
    {
      get { return State.ToString(); }
    }

    #endregion

  }
}
