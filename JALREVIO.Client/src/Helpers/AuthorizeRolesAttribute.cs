/*
 * Lets roles be passed as separate arguments and joins them into the comma-separated Roles string.
 */
using Microsoft.AspNetCore.Authorization;

namespace JALREVIO.Client.Helpers;

public class AuthorizeRolesAttribute : AuthorizeAttribute
{
    public AuthorizeRolesAttribute(params string[] roles) =>
      Roles = String.Join(",", roles);
}
