using System.ComponentModel;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// Stored by name. Initial is the default; Defined is a closed measure (the SQL of the
/// effectiveness review compares Defined and Effective), Effective one checked by a review.
/// </summary>
public enum MeasureState
{
    [Description("offen")]
    Initial, // Default (analog DB)
    [Description("Bearbeitung")]
    Responsible,
    [Description("abgeschlossen")]
    Defined,
    [Description("kontrolliert")]
    Effective
}
