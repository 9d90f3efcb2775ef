/*
 * Flat data carrier for exporting a paying office. The location address is split into street, ZIP
 * and city fields, and the selected properties are reduced to their descriptions.
 */
namespace JALREVIO.Shared.DTOs;

public class PayingOfficeExportDTO {
    public int Id { get; set; }
    public string? Description { get; set; }
    public int? LocationId { get; set; }
    public string? LocationDescription { get; set; }
    public string? LocationStreetAddress { get; set; }
    public string? LocationZipAddress { get; set; }
    public string? LocationCityAddress { get; set; }
    public int? ResponsibleId { get; set; }
    public string? ResponsibleDescription { get; set; }
    public int? DepartmentId { get; set; }
    public string? DepartmentDescription { get; set; }
    public DateTime? LastCheck { get; set; }
    public string? Remark { get; set; }
    /// <summary>
    /// Starts empty, so it is not null on a new instance.
    /// </summary>
    public List<string> SelectedPropertyDescriptions { get; set; } = [];
}
