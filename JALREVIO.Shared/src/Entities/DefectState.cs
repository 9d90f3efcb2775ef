using System.ComponentModel;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// Stored by name; the SQL in the controllers writes and compares New, Measure and Closed.
/// </summary>
public enum DefectState
{
    [Description("offen")]
    New,
    [Description("zugewiesen")]
    Measure,
    [Description("Bearbeitung")]
    InProgress,
    [Description("behoben")]
    Closed
}
