namespace JALREVIO.Shared.DTOs;
/// <summary>
/// Rights levels in rising order, from None (0) to Full (2).
/// </summary>
public enum RightsSettings
{
    None,
    Readonly,
    Full
}
