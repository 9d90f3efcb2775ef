/*
 * Four likelihood levels rising from Minor (0) to HighlyLikely (3), each with a display text.
 */
using System.ComponentModel;

namespace JALREVIO.Shared.Entities;

public enum MeasureProbabilityType
{
    [Description("Sehr gering")]
    Minor, // Default (analog DB)
    [Description("Gering")]
    LittleProbable,
    [Description("Mittel")]
    Probable,
    [Description("Hoch")]
    HighlyLikely
}
