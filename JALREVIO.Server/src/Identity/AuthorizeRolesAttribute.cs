/*
 * Joins the role arguments into one comma-separated list; a user in any one of these roles is
 * granted access.
 */
using Microsoft.AspNetCore.Authorization;

namespace JALREVIO.Server.Identity;

public class AuthorizeRolesAttribute : AuthorizeAttribute
{
   public AuthorizeRolesAttribute(params string[] roles)
   {
      Roles = string.Join(",", roles);
   }
}
