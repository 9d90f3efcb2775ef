using JALREVIO.Shared.Others;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// Role names for attributes (Roles.X); same names and values as UserRoles.
/// </summary>
public static class Roles
{
    public const string ChecklistsRead      = UserRoles.ChecklistsRead;
    public const string ChecklistsWrite     = UserRoles.ChecklistsWrite;
    public const string DefectsRead         = UserRoles.DefectsRead;
}
