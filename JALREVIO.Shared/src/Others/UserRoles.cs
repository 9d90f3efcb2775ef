namespace JALREVIO.Shared.Others;

/// <summary>
/// The 14 role names (one Read and one Write role per module), as used in ApplicationUserDTO.Rights.
/// Roles (Entities) and Role (Security) point at these constants.
/// </summary>
public static class UserRoles
{
    public const string AdminRead           = "AdminRead";
    public const string AdminWrite          = "AdminWrite";
    public const string MasterdataRead      = "MasterdataRead";
    public const string MasterdataWrite     = "MasterdataWrite";
    public const string PayingOfficesRead   = "PayingOfficesRead";
    public const string PayingOfficesWrite  = "PayingOfficesWrite";
    public const string ChecklistsRead      = "ChecklistsRead";
    public const string ChecklistsWrite     = "ChecklistsWrite";
    public const string DefectsRead         = "DefectsRead";
    public const string DefectsWrite        = "DefectsWrite";
    public const string MeasuresRead        = "MeasuresRead";
    public const string MeasuresWrite       = "MeasuresWrite";
    public const string EffectivenessRead   = "EffectivenessRead";
    public const string EffectivenessWrite  = "EffectivenessWrite";

    private static readonly string[] all =
    [
        AdminRead, AdminWrite, MasterdataRead, MasterdataWrite, PayingOfficesRead, PayingOfficesWrite,
        ChecklistsRead, ChecklistsWrite, DefectsRead, DefectsWrite, MeasuresRead, MeasuresWrite,
        EffectivenessRead, EffectivenessWrite
    ];

    /// <summary>
    /// All role names in the order above.
    /// </summary>
    public static IEnumerable<string> GetAll() => all;

    /// <summary>
    /// True when the name is one of the role names (exact spelling).
    /// </summary>
    public static bool Exists(string role) => all.Contains(role);
}
