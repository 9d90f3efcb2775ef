/*
 * Serves the HTTP API for user accounts, their roles and departments, plus two anonymous lookups
 * for the tenant description and the branding. Most reads and writes are scoped by the request's
 * ApplicationDbContext. When it carries a DepartmentId, the caller may only see or change users
 * and departments of that one department, and may not create or delete departments at all. User
 * accounts go through UserManager, which stores users, checks passwords and keeps role membership,
 * while departments are read and written directly through the context. New and reset passwords
 * come from GeneratePassword and are returned once, in the response body, as a JSON string.
 */
using AutoMapper;
using FluentValidation;
using FluentValidation.Results;
using JALREVIO.Server.Data;
using JALREVIO.Server.Helpers;
using JALREVIO.Server.Identity;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.Others;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Serilog;
using System.Data;
using System.Security.Cryptography;
using System.Text.Json;

namespace JALREVIO.Server.Controllers
{
    /// <summary>
    /// The class-level Authorize means every action needs an authenticated caller unless it is
    /// marked AllowAnonymous; the role attributes on single actions narrow that further.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class IdentitiesController : ControllerBase
    {
        /// <summary>
        /// Used both as the EF context and as the source of the current request's UserIdent and
        /// DepartmentId. A null DepartmentId means the caller is not bound to a department.
        /// </summary>
        private readonly ApplicationDbContext _ctx;
        private readonly UserManager<ApplicationUser> _userManager;
        private readonly ITenantService _tenantService;
        private readonly IMapper _mapper;

        public IdentitiesController(ApplicationDbContext context,
                                    UserManager<ApplicationUser> userManager,
                                    ITenantService tenantService,
                                    IMapper mapper)
        {
            _ctx = context;
            _userManager = userManager;
            _tenantService = tenantService;
            _mapper = mapper;
        }

        /// <summary>
        /// Reachable without login, so it can be called before a user has signed in.
        /// </summary>
        [AllowAnonymous]
        [HttpGet("Tenant")]
        public ActionResult<string> GetTenantDescription()
        {
            try
            {
                // GetTenantDescription is read as a property, not called, and its value is
                // serialized so the client receives a JSON string.
                var r = _tenantService.GetTenantDescription;
                return JsonSerializer.Serialize(r);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The configuration is injected per call through FromServices rather than through the
        /// constructor.
        /// </summary>
        [AllowAnonymous]
        [HttpGet("Branding")]
        public ActionResult<string> GetBranding([FromServices] IConfiguration configuration)
        {
            // Only two branding values are ever returned: "DGX" or "JALREVIO".
            return Branding.IsDgx(configuration["Branding"]) ? "DGX" : "JALREVIO";
        }

        /// <summary>
        /// The whole listing is built by the context's GetUserDTOsWithRightsAsync; this action adds
        /// nothing to it.
        /// </summary>
        [Authorize(Roles = UserRoles.AdminRead)]
        [HttpGet("Users")]
        public async Task<ActionResult<IEnumerable<ApplicationUserDTO>>> GetUsers()
        {
            try
            {
                var r = await _ctx.GetUserDTOsWithRightsAsync();
                return r;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Open to any authenticated user and only ever returns the caller's own value, found by
        /// matching UserName against the context's UserIdent.
        /// </summary>
        [HttpGet("MyLastEmailError")]
        public async Task<ActionResult<string>> GetMyLastEmailError()
        {
            var currentName = _ctx.UserIdent;
            var r = await _ctx.Users
                        .Where(u => u.UserName == currentName)
                        .Select(u => u.LastEmailError)
                        .FirstOrDefaultAsync();
            // If the user has no stored error or no row matches, FirstOrDefaultAsync yields null
            // and the body is the JSON text null rather than a 404.
            return JsonSerializer.Serialize(r);
        }

        [AuthorizeRoles(UserRoles.AdminRead)]
        [HttpGet("Users/{userId}")]
        public async Task<ActionResult<ApplicationUserDTO?>> GetUserById(string userId)
        {
            try
            {
                // The extra department condition makes a user from another department look absent,
                // so a department-bound caller gets 404 instead of 403 for such ids.
                var user = await _ctx.Users
                    .Where(u => u.Id == userId)
                    .ConditionalWhere(_ctx.DepartmentId.HasValue, x => x.DepartmentId == _ctx.DepartmentId)
                    .Include(u => u.Department)
                    .FirstOrDefaultAsync();

                if (user is null)
                {
                    Log.Warning("User not found, might have been deleted: {Id}", userId);
                    return NotFound();
                }

                var userDTO = new ApplicationUserDTO
                {
                    Id = user.Id,
                    Name = user.UserName,
                    Email = user.Email,
                    LastEmailError = user.LastEmailError,
                    DepartmentId = user.DepartmentId,
                    Department = user.Department,
                };

                // Rights are collected by walking UserRoles.GetAll() and keeping the entries the
                // user holds. Roles outside that list never reach the DTO, and Rights follows
                // GetAll's order, not the store's.
                var userRoles = await _userManager.GetRolesAsync(user);
                foreach (var right in UserRoles.GetAll())
                {
                    if (userRoles.Contains(right))
                        userDTO.Rights.Add(right);
                }

                return userDTO;
            }
            catch (Exception)
            {
                throw;
            }
        }

        [AuthorizeRoles(UserRoles.AdminWrite)]
        [HttpPost("Users")]
        public async Task<ActionResult<string>> PostUser(ApplicationUserDTO userDTO)
        {
            try
            {
                Log.Debug("Performing manatory checks for user");

                // Trimming happens before validation and the uniqueness checks, so both see the
                // same email that gets stored.
                userDTO.Email = userDTO.Email?.Trim();

                // A department-bound admin may only create users in their own department. A DTO
                // with a null DepartmentId also fails this test for them, since it differs from
                // their non-null value.
                if (_ctx.DepartmentId!=null && _ctx.DepartmentId!=userDTO.DepartmentId)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} inserting data for dept id {dataDepartment}",
                                            _ctx.UserIdent, _ctx.DepartmentId, userDTO.DepartmentId);
                    return Forbid();
                }

                // Check validation
                if (!ValidationHelper.TryValidate<ApplicationUserDTO>(new ApplicationUserDTOValidator(), userDTO, out List<ValidationFailure> validationResult))
                {
                    Log.Error("Validation failed for effectiveness item: {validationErrMsg}", validationResult);
                    return BadRequest();
                }

                // User names must be unique; the existing DTO is echoed back in the 409 body.
                var usr = await _userManager.FindByNameAsync(userDTO.Name);
                if (usr is not null)
                {
                    Log.Error("Validation failed for user: {validationErrMsg}", $"user with name {userDTO.Name} already existing");
                    return Conflict(userDTO);
                }

                Log.Debug("Inserting user");

                // Add new user
                var newUser = new ApplicationUser { UserName = userDTO.Name, Email = userDTO.Email, DepartmentId = userDTO.DepartmentId };
                // A length of 12 gives one uppercase letter, one special character and ten hex
                // characters; see GeneratePassword.
                var password = GeneratePassword(12);
                var result = await _userManager.CreateAsync(newUser, password);
                if (!result.Succeeded)
                {
                    Log.Error("Creation of user failed: {errors}", result.Errors);
                    return BadRequest();
                }

                Log.Debug("Inserted user, adding roles");

                // Add roles
                var rightsList = userDTO.Rights.Select(x => x.ToString());
                // If role assignment fails, the just-created account is deleted again, so no user
                // is left without the requested roles; the Identity errors go back in the 400
                // body.
                result = await _userManager.AddToRolesAsync(newUser, rightsList);
                if (!result.Succeeded)
                {
                    await _userManager.DeleteAsync(newUser);
                    return BadRequest(result.Errors);
                }

                Log.Debug("Added roles");

                Log.Information("User {Name}: Created.", userDTO.Name);

                // The plain password is sent only here; after this point only the hash stored by
                // UserManager remains.
                return Ok(JsonSerializer.Serialize(password));
            }
            catch (Exception)
            {
                throw;
            }
        }

        [AuthorizeRoles(UserRoles.AdminWrite)]
        [HttpPut("Users")]
        public async Task<ActionResult> PutUser(ApplicationUserDTO userDTO)
        {
            try
            {
                Log.Debug("Performing manatory checks for user");

                // The same trim and department rules as PostUser apply, checked here against the
                // department the user is being moved to.
                userDTO.Email = userDTO.Email?.Trim();

                if (_ctx.DepartmentId!=null && _ctx.DepartmentId!=userDTO.DepartmentId)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} updating data for dept id {dataDepartment}",
                                            _ctx.UserIdent, _ctx.DepartmentId, userDTO.DepartmentId);
                    return Forbid();
                }

                // Check validation
                if (!ValidationHelper.TryValidate<ApplicationUserDTO>(new ApplicationUserDTOValidator(), userDTO, out List<ValidationFailure> validationResult))
                {
                    Log.Error("Validation failed for effectiveness item: {validationErrMsg}", validationResult);
                    return BadRequest();
                }

                // Get the user to modify from the db
                var updatedUser = await _userManager.FindByIdAsync(userDTO.Id);
                if (updatedUser is null)
                {
                    Log.Warning("User not found, might have been deleted: {id}", userDTO.Id);
                    return NotFound();
                }

                // This second check uses the stored department, so a bound admin can neither pull
                // a user in from another department nor push one of their own out; both checks
                // must pass.
                if (_ctx.DepartmentId!=null && _ctx.DepartmentId!=updatedUser.DepartmentId)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} updating data from dept id {dataDepartment}",
                                            _ctx.UserIdent, _ctx.DepartmentId, userDTO.DepartmentId);
                    return Forbid();
                }

                // A name match counts as a conflict only when it belongs to a different user, so
                // keeping the current name is allowed.
                var usr = await _userManager.FindByNameAsync(userDTO.Name);
                if (usr is not null && updatedUser.Id != usr.Id)
                {
                    Log.Error("Validation failed for user: {validationErrMsg}", $"user with name {userDTO.Name} already existing");
                    return Conflict();
                }

                // The email comparison ignores case, so a new address that differs only in letter
                // case keeps LastEmailError.
                Log.Debug("Updating user");

                // Update the users properties, if email is changed last email error is obsolete
                if (!string.Equals(updatedUser.Email, userDTO.Email, StringComparison.OrdinalIgnoreCase))
                    updatedUser.LastEmailError = null;
                updatedUser.UserName = userDTO.Name;
                updatedUser.Email = userDTO.Email;
                updatedUser.DepartmentId = userDTO.DepartmentId;
                // Profile fields are saved before roles change. A later role failure returns 400
                // with the profile update already stored.
                var result = await _userManager.UpdateAsync(updatedUser);
                if (!result.Succeeded)
                {
                    Log.Error("Update of user failed: {errors}", result.Errors);
                    return BadRequest();
                }

                Log.Debug("Updated user, changing roles");

                // The change is computed as a set difference. If the user holds AdminRead and
                // DefectsRead and the DTO asks for AdminRead and MeasuresRead, then MeasuresRead
                // is added and DefectsRead is removed, while AdminRead is left alone.
                var roles = await _userManager.GetRolesAsync(updatedUser);
                var rightsList = userDTO.Rights.Select(right => right.ToString());
                var rolesToDelete = roles.Except(rightsList);
                var rolesToAdd = rightsList.Except(roles);

                // Roles are added before any are removed. A failure here leaves the old roles in
                // place, and only a failure of the removal step can leave the union of old and new
                // roles.
                result = await _userManager.AddToRolesAsync(updatedUser, rolesToAdd);
                if (!result.Succeeded)
                {
                    Log.Error("Change of user roles failed: {errors}", result.Errors);
                    return BadRequest();
                }
                result = await _userManager.RemoveFromRolesAsync(updatedUser, rolesToDelete);
                if (!result.Succeeded)
                {
                    Log.Error("Change of user roles failed: {errors}", result.Errors);
                    return BadRequest();
                }

                Log.Debug("Changed roles");

                Log.Information("User {Name}: Changed.", userDTO.Name);

                return NoContent();
            }
            catch (Exception)
            {
                throw;
            }
        }

        [AuthorizeRoles(UserRoles.AdminWrite)]
        [HttpDelete("Users/{userId}")]
        public async Task<IActionResult> DeleteUser(string userId)
        {
            try
            {
                Log.Debug("Performing manatory checks for user");

                // Lookup uses the Identity id; the department check below is then made against the
                // stored user, not against anything the client sent.
                var user = await _userManager.FindByIdAsync(userId);
                if (user is null)
                {
                    Log.Warning("User not found, might have been deleted: {id}", userId);
                    return NotFound();
                }

                if (_ctx.DepartmentId!=null && _ctx.DepartmentId!=user.DepartmentId)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} deleting data for dept id {dataDepartment}",
                                            _ctx.UserIdent, _ctx.DepartmentId, user.DepartmentId);
                    return Forbid();
                }

                Log.Debug("Deleting user");

                // UserManager.DeleteAsync removes the account; its failure is reported as 400, not
                // as a server error.
                var result = await _userManager.DeleteAsync(user);
                if (!result.Succeeded)
                {
                    Log.Error("Delete of user failed: {errors}", result.Errors);
                    return BadRequest();
                }

                Log.Debug("Deleted user");

                Log.Information("User {Name}: Deleted.", user.UserName);

                return NoContent();
            }
            catch (Exception)
            {
                throw;
            }
        }

        [AuthorizeRoles(UserRoles.AdminWrite)]
        [HttpPost("Users/{userId}/Reset")]
        public async Task<ActionResult<string>> ResetPassword(string userId)
        {
            try
            {
                Log.Debug("Performing manatory checks for user");

                // Admin-driven reset: no old password is needed, unlike ChangePassword.
                var user = await _userManager.FindByIdAsync(userId);
                if (user is null)
                {
                    Log.Warning("User not found, might have been deleted: {id}", userId);
                    return NotFound();
                }

                if (_ctx.DepartmentId!=null && _ctx.DepartmentId!=user.DepartmentId)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} updating data for dept id {dataDepartment}",
                                            _ctx.UserIdent, _ctx.DepartmentId, user.DepartmentId);
                    return Forbid();
                }

                Log.Debug("Resetting password");

                var newPassword = GeneratePassword(12);
                // A reset token is generated and spent at once, which lets UserManager replace the
                // password through its normal reset path, including its password validators.
                var token = await _userManager.GeneratePasswordResetTokenAsync(user);
                var result = await _userManager.ResetPasswordAsync(user, token, newPassword);
                if (!result.Succeeded)
                {
                    Log.Error("Reset of password for user {Name} failed: {errors}", 
                                user.UserName, result.Errors.Select(x => x.Description));
                    // A rejected reset is treated as a server-side failure (500), since the
                    // password was produced here rather than supplied by the client.
                    return StatusCode(StatusCodes.Status500InternalServerError);
                }

                Log.Debug("Reset password");

                Log.Information("User {Name}: Password reset.", user.UserName);

                // The new password is returned once as a JSON string, the same way PostUser
                // returns it.
                return Ok(JsonSerializer.Serialize(newPassword));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Needs only authentication, no admin role, and is restricted below to the caller's own
        /// account.
        /// </summary>
        [HttpPost("ChangePassword")]
        public async Task<IActionResult> ChangePassword(ChangePasswordDTO changePassword)
        {
            try
            {
                // Check validation
                if (!ValidationHelper.TryValidate<ChangePasswordDTO>(new ChangePasswordDTOValidator(), changePassword, out List<ValidationFailure> validationResult))
                {
                    Log.Error("Validation failed for password change: {validationErrMsg}", validationResult);
                    return BadRequest();
                }

                // allow changes only on oneself
                var currentName = _ctx.UserIdent;
                // The name in the body must equal the authenticated identity, so the DTO's Name
                // cannot be used to target someone else.
                if (currentName != changePassword.Name)
                {
                    Log.Error("Denied: User {currentUser} tried changing password for user {user}", currentName, changePassword.Name);
                    return Forbid();
                }

                var usr = await _userManager.FindByNameAsync(currentName);
                if (usr is null)
                {
                    Log.Warning("User not found, might have been deleted: {name}", currentName);
                    return NotFound();
                }

                // ChangePasswordAsync checks OldPassword against the stored hash before setting
                // the new one; a wrong old password lands in the 400 branch.
                var result = await _userManager.ChangePasswordAsync(usr, changePassword.OldPassword, changePassword.Password);
                if (!result.Succeeded)
                {
                    var errors = result.Errors.Select(x => x.Description);
                    Log.Error("Error changing password for user {errors}:", currentName, errors);
                    return BadRequest();
                }

                Log.Information("User {Name}: Password change.", usr.UserName);

                return Ok();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a password of exactly length characters: an uppercase letter, a special
        /// character, then length minus 2 hex characters from a Guid. A Guid in n format has 32 hex
        /// digits, so length can be at most 34 before Substring throws.
        /// </summary>
        public static string GeneratePassword(int length)
        {
            var specialChars = "@#$%&|?*".ToCharArray();
            var uppersonly = "ABCDEFGHJKLMNPQRSTXYZ".ToCharArray();

            // Only the two prefix characters use the cryptographic generator; the tail comes from
            // Guid.NewGuid.
            using (var rng = RandomNumberGenerator.Create())
            {
                var randomNumbers = new byte[2];

                rng.GetBytes(randomNumbers);
                // Each random byte (0 to 255) is reduced modulo the array length to pick an index,
                // so the index always falls inside its array.
                var upperIndex = randomNumbers[0] % uppersonly.Length;
                var specialIndex = randomNumbers[1] % specialChars.Length;

                var random = "";

                while (true)
                {
                    // Guid n format is lowercase hex, so the tail holds only digits and the
                    // letters a to f.
                    random = Guid.NewGuid().ToString("n").Substring(0, length - 2);

                    // A tail made only of digits or only of letters is redrawn, so the result
                    // holds at least one digit and one lowercase letter besides the uppercase and
                    // special prefix.
                    if (random.All(char.IsDigit)) continue;
                    if (random.All(char.IsLetter)) continue;

                    break;
                }
                // The uppercase letter always comes first and the special character second,
                // followed by the hex tail.
                return $"{uppersonly[upperIndex]}{specialChars[specialIndex]}{random}";
            }
        }

        /// <summary>
        /// Open to any of the listed read roles, so users of the other areas can fill department
        /// pickers.
        /// </summary>
        [AuthorizeRoles("AdminRead", "PayingOfficesRead", "ChecklistsRead", "DefectsRead", "MeasuresRead", "EffectivenessRead")]
        [HttpGet("Departments")]
        public async Task<ActionResult<IEnumerable<Department>>> GetDepartments()
        {
            try
            {
                // A department-bound caller gets a list holding only their own department; others
                // get all of them, sorted by Description.
                var r = await _ctx.Departments
                                  .ConditionalWhere(_ctx.DepartmentId.HasValue, x => x.Id == _ctx.DepartmentId)
                                  .OrderBy(x => x.Description)
                                  .ToListAsync();
                return r;
            }
            catch (Exception)
            {
                throw;
            }
        }

        [Authorize(Roles = UserRoles.AdminRead)]
        [HttpGet("Departments/{id}")]
        public async Task<ActionResult<Department?>> GetDepartmentById(int id)
        {
            try
            {
                // The scope check comes before the lookup, so a bound caller gets 403 for any
                // other id, even one that does not exist.
                if (_ctx.DepartmentId != null && _ctx.DepartmentId != id)
                {
                    return Forbid();
                }

                var Department = await _ctx.Departments.FindAsync(id);

                if (Department is null)
                {
                    Log.Warning("department item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }

                return Department;
            }
            catch (Exception)
            {
                throw;
            }
        }

        [AuthorizeRoles("AdminWrite")]
        [HttpPost("Departments")]
        public async Task<ActionResult> PostDepartment(Department dept)
        {
            try
            {
                // Id must be 0 so the database assigns the key; a preset id is rejected rather
                // than ignored.
                if (dept.Id != 0)
                {
                    Log.Error("Create called with an existing department item: id={Id}", dept.Id);
                    return BadRequest();
                }

                // Only callers without a department binding may create departments.
                if (_ctx.DepartmentId.HasValue)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} inserting data for departments",
                                            _ctx.UserIdent, _ctx.DepartmentId);
                    return Forbid();
                }

                // Check validation
                if (!ValidationHelper.TryValidate<Department>(new DepartmentValidator(), dept, out List<ValidationFailure> validationResult))
                {
                    Log.Error("Validation failed for department item: {validationErrMsg}", validationResult);
                    return BadRequest();
                }

                // Search duplicates
                var deptDB = await _ctx.Departments.Where(x => x.Description == dept.Description)
                                                    .FirstOrDefaultAsync();
                // Descriptions must be unique; the match is an exact equality in the query,
                // evaluated by the database.
                if (deptDB is not null)
                {
                    Log.Error("Validation failed for department: {validationErrMsg}", $"department with name {dept.Description} already existing");
                    return Conflict();
                }

                Log.Debug("Inseting department");

                // Add only tracks the entity; nothing is written until SaveChangesAsync.
                _ctx.Departments.Add(dept);
                await _ctx.SaveChangesAsync();

                Log.Debug("Inserted department");

                return NoContent();
            }
            catch (Exception)
            {
                throw;
            }
        }

        [AuthorizeRoles("AdminWrite")]
        [HttpPut("Departments/{id}")]
        public async Task<IActionResult> PutDepartment(int id, Department dept)
        {
            try
            {
                // Check if route and DTO data matches
                if (id != dept.Id)
                {
                    Log.Error("Validation failed for department: {validationErrMsg}", $"ids dont match: {id} / {dept.Id}");
                    return BadRequest();
                }

                // The route id has already been matched to the body, so this check covers both.
                if (_ctx.DepartmentId!=null && _ctx.DepartmentId!=dept.Id)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} updating data for dept id {dataDepartment}",
                                            _ctx.UserIdent, _ctx.DepartmentId, dept.Id);
                    return Forbid();
                }

                // Check validation
                if (!ValidationHelper.TryValidate<Department>(new DepartmentValidator(), dept, out List<ValidationFailure> validationResult))
                {
                    Log.Error("Validation failed for department item: {validationErrMsg}", validationResult);
                    return BadRequest();
                }

                // Get the department item to modify from the db
                var deptDB = _ctx.Departments.Find(dept.Id);
                // Find returns the tracked entity, which the mapper below changes in place.
                if (deptDB is null)
                {
                    Log.Warning("department item not found, might have been deleted: {Id}", dept.Id);
                    return NotFound();
                }

                // Repeats the scope check against the loaded entity's Id, which equals dept.Id at
                // this point.
                if (_ctx.DepartmentId!=null && _ctx.DepartmentId!=deptDB.Id)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} updating data from dept id {dataDepartment}",
                                            _ctx.UserIdent, _ctx.DepartmentId, dept.Id);
                    return Forbid();
                }

                // Search duplicates
                var deptCheck = await _ctx.Departments.Where(x => x.Description == dept.Description && x.Id != deptDB.Id)
                                                      .FirstOrDefaultAsync();
                // Excluding the department's own row lets it keep its current description.
                if (deptCheck is not null)
                {
                    Log.Error("Validation failed for department: {validationErrMsg}", $"department with name {dept.Description} already existing");
                    return Conflict();
                }

                Log.Debug("Updating department");

                // Update the DB item
                _mapper.Map(dept, deptDB);
                // The mapper copies the incoming values onto the tracked entity, and change
                // tracking turns the changed properties into the update that this call writes.
                await _ctx.SaveChangesAsync();

                Log.Debug("Updated department");

                return NoContent();
            }
            catch (Exception)
            {
                throw;
            }
        }

        [AuthorizeRoles("AdminWrite")]
        [HttpDelete("Departments/{id}")]
        public async Task<IActionResult> DeleteDepartment(int id)
        {
            try
            {
                // As with creation, deleting is limited to callers without a department binding.
                if (_ctx.DepartmentId.HasValue)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} deleting data for departments",
                                            _ctx.UserIdent, _ctx.DepartmentId);
                    return Forbid();
                }

                var department = await _ctx.Departments.FindAsync(id);

                if (department is null)
                {
                    Log.Warning("department item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }

                Log.Debug("Updating department");

                // Remove marks the entity, and SaveChangesAsync sends the delete. Any database
                // failure here, such as rows still pointing at the department, propagates as an
                // exception.
                _ctx.Departments.Remove(department);
                await _ctx.SaveChangesAsync();

                Log.Debug("Updated department");

                return NoContent();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
