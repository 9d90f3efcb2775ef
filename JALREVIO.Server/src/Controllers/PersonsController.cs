/*
 * Serves create, read, update and delete requests for person records over HTTP, reading and
 * writing them through the injected ApplicationDbContext. Reads load each person together with its
 * department and primary role. Each write action first trims the email. It then checks that the
 * caller's department, when the context carries one, matches the record's, and runs
 * PersonValidator before touching the database. Updates copy the incoming values onto the tracked
 * entity with AutoMapper, so a single SaveChangesAsync persists them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using JALREVIO.Client.Helpers;
using JALREVIO.Server.Helpers;
using JALREVIO.Server.Data;
using JALREVIO.Shared.Entities;
using Serilog;
using AutoMapper;

namespace JALREVIO.Server.Controllers
{
    /// <summary>
    /// The class-level attribute lists both roles, and each action adds its own AuthorizeRoles with
    /// a single role.
    /// </summary>
    [AuthorizeRoles("MasterdataRead", "MasterdataWrite")]
    [Route("api/[controller]")]
    [ApiController]
    public class PersonsController : ControllerBase
    {
        /// <summary>
        /// Besides the Persons set, the context carries the caller's DepartmentId and UserIdent,
        /// which the write actions use for their department checks and log entries.
        /// </summary>
        private readonly ApplicationDbContext _ctx;
        private readonly IMapper _mapper;

        public PersonsController(ApplicationDbContext context, IMapper mapper)
        {
            _ctx = context;
            _mapper = mapper;
        }

        [AuthorizeRoles("MasterdataRead")]
        [HttpGet]
        public async Task<ActionResult<IEnumerable<Person>>> GetAllItems()
        {
            // The list is read-only, so AsNoTracking skips change tracking. Ordering by Lastname
            // then Firstname means two people with the same last name are ordered by first name.
            var items = await _ctx.Persons
                .Include(x => x.Department)
                .Include(x => x.PrimaryRole)
                .OrderBy(x => x.Lastname).ThenBy(x => x.Firstname)
                .AsNoTracking()
                .ToListAsync();

            return items;
        }

        [AuthorizeRoles("MasterdataRead")]
        [HttpGet("{id}")]
        public async Task<ActionResult<Person>> GetItemById(int id)
        {
            try
            {
                // Filtering by id before FirstOrDefaultAsync makes an unknown id yield null,
                // answered with 404, rather than an exception.
                var item = await _ctx.Persons
                    .Where(x => x.Id == id)
                    .Include(x => x.Department)
                    .Include(x => x.PrimaryRole)
                    .FirstOrDefaultAsync();

                if (item is null)
                {
                    Log.Warning("Person item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }

                return Ok(item);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AuthorizeRoles("MasterdataWrite")]
        [HttpPost]
        public async Task<ActionResult<Person>> PostItem(Person pers)
        {
            try
            {
                Log.Debug("Performing mandatory tests");

                // Trim email address
                pers.Email = pers.Email?.Trim();

                // Insert
                if (pers.Id != 0)
                {
                    // A non-zero Id means the client sent an existing record. Inserts require 0 so
                    // the database assigns the key.
                    Log.Error("Create called with an existing person item: id={Id}", pers.Id);
                    return BadRequest();
                }

                // Department id tests
                if (_ctx.DepartmentId != null)
                {
                    // Callers whose context has no department id skip this check. Otherwise a
                    // person can only be created in the caller's own department.
                    if (_ctx.DepartmentId != pers.DepartmentId)
                    {
                        Log.Error("Denied: User {user} with dept id {userDepartment} inserting data for dept id {dataDepartment}",
                            _ctx.UserIdent, _ctx.DepartmentId, pers.DepartmentId);
                        return Forbid();
                    }
                }

                // Model validation
                if (!ValidationHelper.TryValidate(new PersonValidator(), pers, out var validationErrors))
                {
                    // Trimming happened earlier, so the validator judges the email without
                    // surrounding spaces.
                    Log.Error("Validation failed for person item: {validationErrMsg}", validationErrors);
                    return BadRequest();
                }

                // Model is valid, save item to database
                Log.Debug("Inserting person");
                // A new person starts with no recorded email error, whatever the client sent in
                // that property.
                pers.LastEmailError = null;
                _ctx.Persons.Add(pers);
                await _ctx.SaveChangesAsync();
                Log.Debug("Inserted person");

                // After SaveChangesAsync, EF Core has written the generated key into pers.Id, so
                // the response carries the new id.
                return Ok(pers);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AuthorizeRoles("MasterdataWrite")]
        [HttpPut("{id}")]
        public async Task<ActionResult> PutItem(int id, Person pers)
        {
            try
            {
                Log.Debug("Performing mandatory tests");

                // Trim email address
                pers.Email = pers.Email?.Trim();

                // Id verification
                if (id != pers.Id)
                {
                    // The route id and the body id must agree, so the URL names the record that is
                    // actually changed.
                    Log.Error("Validation failed for checklist: {validationErrMsg}", $"ids dont match: {id} / {pers.Id}");
                    return BadRequest();
                }

                // Department id tests
                if (_ctx.DepartmentId != null)
                {
                    // This first department check uses the incoming DepartmentId, the department
                    // the person would belong to after the update.
                    if (_ctx.DepartmentId != pers.DepartmentId)
                    {
                        Log.Error("Denied: User {user} with dept id {userDepartment} updating data for dept id {dataDepartment}",
                            _ctx.UserIdent, _ctx.DepartmentId, pers.DepartmentId);
                        return Forbid();
                    }
                }

                // Model validation
                if (!ValidationHelper.TryValidate(new PersonValidator(), pers, out var validationErrors))
                {
                    Log.Error("Validation failed for person item: {validationErrMsg}", validationErrors);
                    return BadRequest();
                }

                // Find item
                var item = _ctx.Persons.Find(pers.Id);

                // The stored row is loaded by key so its current department and email can be
                // compared with the request.
                if (item is null)
                {
                    Log.Warning("Person item not found, might have been deleted: {Id}", pers.Id);
                    return NotFound();
                }

                // Department id tests
                if (_ctx.DepartmentId != null)
                {
                    // This second check uses the stored department. Together with the first, a
                    // caller bound to a department can neither move a person into another
                    // department nor take one out of it.
                    if (_ctx.DepartmentId != item.DepartmentId)
                    {
                        Log.Error("Denied: User {user} with dept id {userDepartment} updating data from dept id {dataDepartment}",
                            _ctx.UserIdent, _ctx.DepartmentId, item.DepartmentId);
                        return Forbid();
                    }
                }

                // Model is valid, update item in database
                Log.Debug("Updating person");

                // The comparison must happen before mapping, because Map overwrites item.Email.
                // Case is ignored, so changing only the letter case of the address keeps
                // LastEmailError, while any other change clears it.
                if (!string.Equals(item.Email, pers.Email, StringComparison.OrdinalIgnoreCase))
                {
                    item.LastEmailError = null;
                }

                // Copies the request values onto the tracked entity according to the mapping
                // profile, so SaveChangesAsync writes them as an update of that row.
                _mapper.Map(pers, item);
                await _ctx.SaveChangesAsync();
                Log.Debug("Updated person");

                return NoContent();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AuthorizeRoles("MasterdataWrite")]
        [HttpDelete("{id}")]
        public async Task<IActionResult> DeleteItem(int id)
        {
            try
            {
                Log.Debug("Performing mandatory tests");

                // Find item
                var item = await _ctx.Persons.FindAsync(id);

                // FindAsync returns null for an unknown id, which is answered with 404.
                if (item is null)
                {
                    Log.Warning("Person item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }

                // Department id tests
                if (_ctx.DepartmentId != null)
                {
                    // A delete request has no body, so only the stored department is checked.
                    if (_ctx.DepartmentId != item.DepartmentId)
                    {
                        Log.Error("Denied: User {user} with dept id {userDepartment} deleting data for dept id {dataDepartment}",
                            _ctx.UserIdent, _ctx.DepartmentId, item.DepartmentId);
                        return Forbid();
                    }
                }

                // Model is valid, remove item from database
                Log.Debug("Deleting person");
                // Remove only marks the entity as deleted. The row disappears when
                // SaveChangesAsync runs.
                _ctx.Persons.Remove(item);
                await _ctx.SaveChangesAsync();
                Log.Debug("Deleted person");

                return NoContent();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
