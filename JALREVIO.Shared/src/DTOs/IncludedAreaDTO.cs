using System.Text.Json.Serialization;

namespace JALREVIO.Shared.DTOs;

/// <summary>
/// Area included for a testee (flattened Area). FullDescription adds the sub-area number after the
/// description of a sub-area, as ChecklistAreasDTO does.
/// </summary>
public class IncludedAreaDTO
{
    public int Id { get; set; }
    public string? No { get; set; }
    public string? SubAreaNo { get; set; }
    public string? Description { get; set; }
    public bool IsSubArea { get; set; }
    public int Scope { get; set; }
    public int Sort { get; set; }

    [JsonIgnore]
    public string? FullDescription => IsSubArea ? Description + " (" + SubAreaNo + ")" : Description;
}
