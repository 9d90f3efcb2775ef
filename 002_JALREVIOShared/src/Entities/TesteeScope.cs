namespace JALREVIO.Shared.Entities;

/// <summary>
/// Scope kinds; TesteeDTO carries the scope as an int.
/// </summary>
public enum TesteeScope
{
    payingoffice,
    building,
    organisation
}
