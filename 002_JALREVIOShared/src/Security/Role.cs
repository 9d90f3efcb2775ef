using JALREVIO.Shared.Others;

namespace JALREVIO.Shared.Security;

/// <summary>
/// Role names for nameof(Role.X); same names and values as UserRoles.
/// </summary>
public static class Role
{
    public const string AdminRead           = UserRoles.AdminRead;
    public const string AdminWrite          = UserRoles.AdminWrite;
    public const string MasterdataRead      = UserRoles.MasterdataRead;
    public const string MasterdataWrite     = UserRoles.MasterdataWrite;
    public const string PayingOfficesRead   = UserRoles.PayingOfficesRead;
    public const string PayingOfficesWrite  = UserRoles.PayingOfficesWrite;
    public const string ChecklistsRead      = UserRoles.ChecklistsRead;
    public const string ChecklistsWrite     = UserRoles.ChecklistsWrite;
    public const string DefectsRead         = UserRoles.DefectsRead;
    public const string DefectsWrite        = UserRoles.DefectsWrite;
    public const string MeasuresRead        = UserRoles.MeasuresRead;
    public const string MeasuresWrite       = UserRoles.MeasuresWrite;
    public const string EffectivenessRead   = UserRoles.EffectivenessRead;
    public const string EffectivenessWrite  = UserRoles.EffectivenessWrite;
}
