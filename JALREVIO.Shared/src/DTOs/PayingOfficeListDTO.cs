/*
 * Row shape for listing paying offices: like the export shape, but with one combined location
 * address and an extra list of included areas as id/text pairs.
 */
namespace JALREVIO.Shared.DTOs;

public class PayingOfficeListDTO {
    public int Id { get; set; }
    public string? Description { get; set; }
    public int? LocationId { get; set; }
    public string? LocationDescription { get; set; }
    public string? LocationAddress { get; set; }
    public int? ResponsibleId { get; set; }
    public string? ResponsibleDescription { get; set; }
    public int? DepartmentId { get; set; }
    public string? DepartmentDescription { get; set; }
    public DateTime? LastCheck { get; set; }
    public string? Remark { get; set; }
    public List<string> SelectedPropertyDescriptions { get; set; } = [];
    /// <summary>
    /// Both lists start empty rather than null.
    /// </summary>
    public List<KeyValuePair<int, string>> IncludedAreas { get; set; } = [];
}
