using System.ComponentModel;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// Ordered from least to most likely, 0 to 3.
/// </summary>
public enum MeasureProbabilityType
{
    [Description("Sehr gering")]
    lowest, // Default (analog DB)
    [Description("Gering")]
    low,
    [Description("Mittel")]
    medium,
    [Description("Hoch")]
    high
}
