/*
 * Three risk levels, Low (0), Lift (1) and High (2), each with a display text.
 */
using System.ComponentModel;

namespace JALREVIO.Shared.Entities;

public enum MeasureRiskType
{
    [Description("Niedrig")]
    Low, // Default (analog DB)
    [Description("Mittel")]
    Lift,
    [Description("Hoch")]
    High
}
