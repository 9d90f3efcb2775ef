/*
 * Read-only tenant details: number, description, connection, self-hosting flag and a nullable
 * license warning.
 */
namespace JALREVIO.Server.Identity
{
    public interface ITenantService
    {
        string GetTenantNo { get; }
        string GetTenantDescription { get; }
        string GetTenantConnection { get; }
        bool IsSelfHosted { get; }
        string? LicenseWarning { get; }
    }
}
