/*
 * Represents a paying office whose flat Properties list forms a dependency tree through each
 * property's ParentList of parent numbers. A property counts as enabled when it has no parents, or
 * when some parent is selected and itself enabled. IncludedAreas and SelectedProperties filter the
 * list through IsEnabled and are kept out of JSON.
 */
using JALREVIO.Shared.Entities;
using System.Text.Json.Serialization;

namespace JALREVIO.Shared.DTOs;

public class PayingOfficeDTO : IId
{
    public int Id { get; set; }
    public string Description { get; set; }
    public int? LocationId { get; set; }
    public int? ResponsibleId { get; set; }
    public Person Responsible { get; set; }
    public int? DepartmentId { get; set; }
    public Department Department { get; set; }
    public DateTime? LastCheck { get; set; }
    public string? Remark { get; set; }
    [JsonIgnore]
    public int? DisplayStep { get; set; }

    /// <summary>
    /// Fixed and Subitem properties count even when unselected. Areas shared by several properties
    /// collapse to the first one per Id, then are ordered by Sort.
    /// </summary>
    [JsonIgnore]
    public List<Area> IncludedAreas => 
        Properties
        .Where(x => x.Area is not null 
            && IsEnabled(x)
            && (x.Selected 
                || x.Type == PayingOfficePropertyTypes.Fixed
                || x.Type == PayingOfficePropertyTypes.Subitem))
        .Select(x => x.Area)
        .DistinctBy(x => x.Id)
        .OrderBy(x => x.Sort)
        .ToList();

    [JsonIgnore]
    public List<PayingOfficePropertyDTO> SelectedProperties =>
        Properties.Where(x => IsEnabled(x) && x.Selected)
        .OrderBy(x => x.Sort)
        .ToList();

    public bool IsEnabled(PayingOfficePropertyDTO prop)
    {
        // A null or empty ParentList marks a root, which is always enabled.
        if ((prop.ParentList is null) || (prop.ParentList?.Count == 0))
            return true;

        var parents = Properties
            .Where(x => prop.ParentList.Contains(x.No));
        
        // Parents are matched by No, and one selected, enabled parent is enough. For example, with
        // parent A unselected and parent B selected and without parents, the property is enabled.
        if (parents.Any(x => x.Selected && IsEnabled(x)))
            return true;

        return false;
    }
    public List<PayingOfficePropertyDTO> Properties { get; set; } = new();
}
