/*
 * Claim type names for department, tenant number, tenant description and role; Role reuses the
 * framework's standard role claim type.
 */
using System.Security.Claims;

namespace JALREVIO.Server.Identity
{
    public static class ApplicationClaimTypes
    {
        public const string DepartmentId = "dept_id";
        public const string TenantNo = "tenant_no";
        public const string TenantDescription = "tenant_dscr";
        public const string Role = ClaimTypes.Role;
    }
}
