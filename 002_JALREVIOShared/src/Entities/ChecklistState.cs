namespace JALREVIO.Shared.Entities;

/// <summary>
/// First member is 0 and so the value of an unset field.
/// </summary>
public enum ChecklistState
{
    offen,
    abgeschlossen
}
