namespace JALREVIO.Shared.Entities;

/// <summary>
/// Sets which answer needs a remark. None (0) means no remark is required.
/// </summary>
public enum PayingOfficePropertyRemarkTypes
{
    None, // Default (analog DB)
    Always,
    OnYes,
    OnNo
}
