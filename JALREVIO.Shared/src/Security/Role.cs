using JALREVIO.Shared.Others;

namespace JALREVIO.Shared.Security;

/// <summary>
/// Role names for nameof(Role.X); same names and values as UserRoles.
/// </summary>
public static class Role
{
    public const string EffectivenessRead   = UserRoles.EffectivenessRead;
    public const string EffectivenessWrite  = UserRoles.EffectivenessWrite;
}
