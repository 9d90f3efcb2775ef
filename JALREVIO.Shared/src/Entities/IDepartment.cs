/*
 * Contract for entities with an optional department link, as nullable key plus navigation object.
 */
namespace JALREVIO.Shared.Entities;
public interface IDepartment
{
    public int? DepartmentId { get; set; }
    public Department Department { get; set; }
}
