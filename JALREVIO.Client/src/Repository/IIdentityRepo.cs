/*
 * Contract for managing departments and users, plus password resets and changes, email-error
 * lookup and tenant description.
 */
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.Others;

namespace JALREVIO.Client.Repository;

public interface IIdentityRepo
{
    Task CreateDepartment(Department dept);
    Task<string> CreateUser(ApplicationUserDTO user);
    Task DeleteDepartment(int id);
    Task DeleteUser(string userId);
    Task EditDepartment(Department dept);
    Task EditUser(ApplicationUserDTO user);
    Task<List<Department>> GetAllDepartments();
    Task<List<ApplicationUserDTO>> GetAllUsers();
    Task<Department> GetDepartmentById(int id);
    /// <summary>
    /// The result is nullable, unlike GetDepartmentById, so callers must check for a missing user.
    /// </summary>
    Task<ApplicationUserDTO?> GetUserById(string userId);
    Task<string> GetMyLastEmailError();
    /// <summary>
    /// Returns a string result, whereas ChangePassword returns nothing.
    /// </summary>
    Task<string> ResetPassword(string userId);
    Task ChangePassword(ChangePasswordDTO changePasswordDTO);
    Task<string> GetTenantDescription();
}
