namespace JALREVIO.Shared.DTOs;

/// <summary>
/// Building entry for selection lists, carrying its included areas.
/// </summary>
public class LocationSelectDTO
{
    public int Id { get; set; }
    public string? Description { get; set; }
    public string? Address { get; set; }
    public int? ResponsibleId { get; set; }
    public string? ResponsibleDescription { get; set; }
    public int? DepartmentId { get; set; }
    public string? DepartmentDescription { get; set; }
    /// <summary>
    /// Starts empty rather than null, so it can be enumerated at once.
    /// </summary>
    public List<IncludedAreaDTO> IncludedAreas { get; set; } = new List<IncludedAreaDTO>();
}
