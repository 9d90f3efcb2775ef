/*
 * Contract for anything identified by an int Id; PayingOfficePropertyDTO implements it.
 */
namespace JALREVIO.Shared.Entities;
public interface IId
{
    public int Id { get; set; }
}
