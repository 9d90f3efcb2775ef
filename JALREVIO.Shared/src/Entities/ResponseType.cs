/*
 * Three answer outcomes numbered 0 to 2, with Ok as the value of an unset field.
 */
namespace JALREVIO.Shared.Entities;

public enum ResponseType
{
    Ok,
    Fail,
    Omit
}
