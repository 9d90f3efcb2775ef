using System.ComponentModel;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// First member is 0 and so the value of an unset field. Stored by name.
/// </summary>
public enum ChecklistState
{
    [Description("offen")]
    Working,
    [Description("abgeschlossen")]
    Closed
}
