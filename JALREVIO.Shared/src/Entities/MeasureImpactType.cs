/*
 * Four impact levels in rising severity, Minor (0) to Catastrophic (3); the Description attribute
 * supplies the display text for each.
 */
using System.ComponentModel;

namespace JALREVIO.Shared.Entities;

public enum MeasureImpactType
{
    [Description("Leichte Verletzung/Erkrankung")]
    Minor, // Default (analog DB)
    [Description("Mittlere Verletzung/Erkrankung")]
    Manageable,
    [Description("Schwere Verletzung/Erkrankung")]
    Critical,
    [Description("Möglicher Tod, Katastrophe")]
    Catastrophic
}
