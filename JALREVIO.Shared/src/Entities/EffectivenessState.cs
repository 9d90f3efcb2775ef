using System.ComponentModel;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// Description holds the display text; renaming a member leaves the text as it is. Defined is the
/// "not effective" result that raises a follow-up measure.
/// </summary>
public enum EffectivenessState
{
    [Description("offen")]
    New, // Default (analog DB)
    [Description("wirksam")]
    Effective,
    [Description("unwirksam")]
    Defined,
    [Description("Restrisiko akzeptiert")]
    BoardDecision
}
