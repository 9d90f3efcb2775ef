/*
 * Flat read-out of a paying office where location, responsible and department are each reduced to
 * a nullable id plus display text, with the last check date.
 */
namespace JALREVIO.Shared.DTOs;
public class PayingOfficeRTO
{
    public int Id { get; set; }
    public string Description { get; set; }
    public int? LocationId { get; set; }
    public string LocationDescription { get; set; }
    public string LocationAddress { get; set; }
    public int? ResponsibleId { get; set; }
    public string ResponsibleDescription { get; set; }
    public int? DepartmentId { get; set; }
    public string DepartmentDescription { get; set; }
    public DateTime? LastCheck { get; set; }
    public string Remark   { get; set; }
}
