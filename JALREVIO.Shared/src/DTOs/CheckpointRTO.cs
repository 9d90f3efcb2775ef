/*
 * Represents one checkpoint with its texts, response, notes and links to its area, optional
 * sub-area and checklist, plus glossary entries; the answer flags are derived from Response.
 */
using System.Text.Json.Serialization;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.DTOs
{
  /// <summary>
  /// Represents the RTO for viewing the checkpoint of a checklist
  /// </summary>
  public class CheckpointRTO : IId
  {
    public int Id { get; set; }
    public string? No { get; set; }
    public string? Mainarea { get; set; }
    public string? Text { get; set; }
    public string? Description { get; set; }
    public string? Hint { get; set; }
    public string? Hazard { get; set; }
    public string? Action { get; set; }
    public string? Legal { get; set; }
    public string? Legal2 { get; set; }
    public bool Omissible { get; set; }
    public ResponseTypeRTO Response { get; set; }
    public string? Notes { get; set; }
    public DateTime? LastEdit { get; set; }
    public int AreaId { get; set; }
    public int ChecklistId { get; set; }
    public int? QuestionId { get; set; }
    public Area? Area { get; set; }
    /// <summary>
    /// SubAreaId is optional while AreaId is required, so SubArea may be null.
    /// </summary>
    public int? SubAreaId { get; set; }
    public Area? SubArea { get; set; }
    public Checklist? Checklist { get; set; }
    public List<GlossaryEntry>? Glossary { get; set; }
    /// <summary>
    /// Each flag compares Response with one member and is not serialized; a Response matching none
    /// of Ok, Fail or Omit leaves all three false.
    /// </summary>
    [JsonIgnore]
    public bool IsOk => Response == ResponseTypeRTO.Ok;
    [JsonIgnore]
    public bool IsFail => Response == ResponseTypeRTO.Fail;
    [JsonIgnore]
    public bool IsOmit => Response == ResponseTypeRTO.Omit;

  }
}
