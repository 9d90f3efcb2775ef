/*
 * Flat testee record for lists: id, scope number with its text, description and address.
 */
namespace JALREVIO.Shared.DTOs;
public class TesteeDTO
{
    public int TesteeId { get; set; }
    public int Scope { get; set; }
    public string ScopeDescription { get; set; }
    public string Description { get; set; }
    public string Address { get; set; }
}
