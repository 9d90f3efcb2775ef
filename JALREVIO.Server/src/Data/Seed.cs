/*
 * Makes sure an Admin account exists with the given password and the AdminRead and AdminWrite
 * roles, but only for self-hosted tenants and only when a password is supplied. A missing Admin is
 * created. An existing one has its password reset to the supplied value, so the password is
 * reapplied on every call. Any Identity failure is logged and ends the method before the later
 * steps.
 */
using JALREVIO.Server.Identity;
using Microsoft.AspNetCore.Identity;
using Serilog;

namespace JALREVIO.Server.Data;

public static class Seed
{
    public static async Task EnsureAdmin(string adminPwd, IServiceProvider serviceProvider)
    {
        ITenantService tenantService = serviceProvider.GetRequiredService<ITenantService>();

        if (!string.IsNullOrEmpty(adminPwd) && tenantService.IsSelfHosted)
        {
            UserManager<ApplicationUser> userManager = serviceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            var admin = await userManager.FindByNameAsync("Admin");

            if (admin is null)
            {
                admin = new ApplicationUser { UserName = "Admin", Email = "admin@example.com" };

                var result = await userManager.CreateAsync(admin, adminPwd);
                if (!result.Succeeded)
                {
                    LogIdentityErrors("Admin user not created", result);
                    return;
                }
                Log.Warning("New admin user created");
            }
            else
            {
                // A reset token lets the password be set without knowing the current one.
                var code = await userManager.GeneratePasswordResetTokenAsync(admin);
                var result = await userManager.ResetPasswordAsync(admin, code, adminPwd);
                if (!result.Succeeded)
                {
                    LogIdentityErrors("Admin password not reset", result);
                    return;
                }
                Log.Warning("Reset password");
            }


            var roles = await userManager.GetRolesAsync(admin);
            List<string> requiredRoles = ["AdminRead", "AdminWrite"];
            // Only roles not yet held are added. An Admin holding AdminRead gets just AdminWrite,
            // and one holding both skips this step.
            var rolesToAdd = requiredRoles.Except(roles);
            if (rolesToAdd.Any())
            {
                var result = await userManager.AddToRolesAsync(admin, rolesToAdd);
                if (!result.Succeeded)
                {
                    LogIdentityErrors("Admin roles not added", result);
                    return;
                }
                Log.Warning("Added admin roles: {rolesToAdd}", rolesToAdd);
            }
            Log.Warning("Remove AdminPassword entry from appsettings!");
        }
    }

    private static void LogIdentityErrors(string action, IdentityResult result)
    {
        // Joins all error descriptions with spaces into a single log entry.
        Log.Error("{Action}: {Errors}", action, string.Join(" ", result.Errors.Select(e => e.Description)));
    }
}
