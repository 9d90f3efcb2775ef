using System.Security.Claims;

namespace JALREVIO.Client.Helpers;

/// <summary>
/// Reads the JALREVIO claims of the signed-in user (see ApiAuthenticationStateProvider).
/// </summary>
public static class ClaimsPrincipalExtensions
{
    /// <summary>
    /// The user's department, or null for users without one (no dept_id claim).
    /// </summary>
    public static int? DepartmentId(this ClaimsPrincipal user)
    {
        return int.TryParse(user.FindFirst("dept_id")?.Value, out var id) ? id : null;
    }

    public static string? Email(this ClaimsPrincipal user)
    {
        return user.FindFirst(ClaimTypes.Email)?.Value;
    }

    public static string TenantDescription(this ClaimsPrincipal user)
    {
        return user.FindFirst("tenant_dscr")?.Value ?? "";
    }
}
