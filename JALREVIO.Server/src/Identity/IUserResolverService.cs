/*
 * Resolves the current user's identity, email, optional department and tenant number.
 */
namespace JALREVIO.Server.Identity
{
    public interface IUserResolverService
    {
        string GetUserIdent();
        string GetEmail();
        int? GetDepartmentId();
        string GetTenantNo();
    }
}
