namespace JALREVIO.Shared.DTOs;

/// <summary>
/// Row of the building list and the building export. The *Descriptions hold the category names of
/// one category type, joined by ", ".
/// </summary>
public class LocationIndexDTO
{
    public int Id { get; set; }
    public string? Description { get; set; }
    public string? StreetAddress { get; set; }
    public string? ZipAddress { get; set; }
    public string? CityAddress { get; set; }
    public string? Address { get; set; }
    public string? DepartmentDescription { get; set; }
    public string? ResponsibleDescription { get; set; }
    public string? Remark { get; set; }
    public string? FacilitiesDescriptions { get; set; }
    public string? FireProtectionDescriptions { get; set; }
    public string? FunctionsDescriptions { get; set; }
    public bool HasPayingOffice { get; set; }
    public bool IsPayingOfficeValid { get; set; }
    public DateTime? LastCheck { get; set; }
    public DateTime? PayingOfficeLastCheck { get; set; }
    public List<JALREVIO.Shared.Entities.LocationsFileEntries> LocationsFileEntries { get; set; } = new();
}
