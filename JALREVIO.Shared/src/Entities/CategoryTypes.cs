/*
 * Three category kinds; Facility, being first, is value 0 and the default.
 */
namespace JALREVIO.Shared.Entities;

public enum CategoryTypes
{
    Facility,
    Function,
    FireProtection
}
