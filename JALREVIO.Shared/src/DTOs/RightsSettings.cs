using System.ComponentModel;

namespace JALREVIO.Shared.DTOs;
/// <summary>
/// Rights levels in rising order, from None (0) to ReadWrite (2).
/// </summary>
public enum RightsSettings
{
    [Description("Keine")]
    None,
    [Description("Nur lesen")]
    Read,
    [Description("Vollzugriff")]
    ReadWrite
}
