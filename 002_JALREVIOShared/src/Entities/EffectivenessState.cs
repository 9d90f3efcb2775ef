using System.ComponentModel;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// Description holds the display text; renaming a member leaves the text as it is.
/// </summary>
public enum EffectivenessState
{
    [Description("offen")]
    offen, // Default (analog DB)
    [Description("wirksam")]
    wirksam,
    [Description("unwirksam")]
    unwirksam,
    [Description("Restrisiko akzeptiert")]
    restrisiko
}
