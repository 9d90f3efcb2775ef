using System.ComponentModel;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// Scope kinds; TesteeDTO carries the scope as an int. The names are stored and compared in SQL.
/// </summary>
public enum TesteeScope
{
    [Description("Geschäftsstelle")]
    payingoffice,
    [Description("Gebäude")]
    building,
    [Description("Organisation")]
    organisation
}
