/*
 * Builds one ApplicationUserDTO per user by left-joining users to role-map entries and then to
 * roles in a single database query, with a department condition passed to ConditionalWhere when
 * ctx.DepartmentId is non-null. The joined rows are loaded into memory and folded into a
 * dictionary keyed by user id, so the rights of each user are gathered onto one DTO.
 */
using JALREVIO.Server.Data;
using JALREVIO.Server.Identity;
using JALREVIO.Shared.DTOs;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;

namespace JALREVIO.Server.Helpers;

/// <summary>
/// Shared queries for preparing ApplicationUserDTO lists in one go.
/// </summary>
public static class ApplicationUserQueries
{
    /// <summary>
    /// Gets all users with thier rights and department (if any) all togehter, filtering based on department if selected.
    /// </summary>
    public static async Task<List<ApplicationUserDTO>> GetUserDTOsWithRightsAsync(this ApplicationDbContext ctx) =>
        (await ctx.Users
            .ConditionalWhere(ctx.DepartmentId is not null, x => x.DepartmentId == ctx.DepartmentId)
            .Include(x => x.Department)
            .SelectMany(user => ctx.UserRoles
                    .Where(userRoleMapEntry => user.Id == userRoleMapEntry.UserId)
                    .DefaultIfEmpty(),
                (user, roleMapEntry) => new { User = user, RoleMapEntry = roleMapEntry })
            .SelectMany(x => ctx.Roles.Where(role => role.Id == x.RoleMapEntry.RoleId).DefaultIfEmpty(),
                (x, role) => new { x.User, Role = role })
            .ToListAsync())
        .Aggregate(new Dictionary<string, ApplicationUserDTO>(), (dict, data) =>
        {
            // A user with two roles produces two joined rows, so the first row creates the DTO and
            // the second row reuses it.
            if (!dict.TryGetValue(data.User.Id, out ApplicationUserDTO? dto))
            {
                dto = new ApplicationUserDTO()
                {
                    Id = data.User.Id,
                    Name = data.User.UserName!,
                    Email = data.User.Email!,
                    LastEmailError = data.User.LastEmailError,
                    DepartmentId = data.User.DepartmentId,
                    Department = data.User.Department
                };
                dict.Add(dto.Id, dto);
            }
            // Role is null for users without roles because of DefaultIfEmpty, so those users keep
            // an empty Rights list, and role names rejected by Exists are dropped.
            if (data.Role is not null && Shared.Others.UserRoles.Exists(data.Role.Name!))
            {
                dto.Rights.Add(data.Role.Name!);
            }
            return dict;
        }, x => x).Values.ToList();
}
