/*
 * Exposes create, read, update and delete endpoints over the MemberRoles set of
 * ApplicationDbContext. Each request works through the injected context and commits with
 * SaveChangesAsync. Writes validate the body with MemberRoleValidator, and failures are logged
 * before a bare 400 is returned. Missing rows give 404. Caught exceptions are rethrown unchanged.
 */
using AutoMapper;
using FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Server.Data;
using JALREVIO.Server.Helpers;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace JALREVIO.Server.Controllers;

/// <summary>
/// Each action also carries its own AuthorizeRoles attribute naming only the read role or only the
/// write role.
/// </summary>
[AuthorizeRoles("MasterdataRead", "MasterdataWrite")]
[Route("api/[controller]")]
[ApiController]
public class MemberRolesController : ControllerBase
{
    private readonly ApplicationDbContext _ctx;
    private readonly IMapper _mapper;

    public MemberRolesController(ApplicationDbContext context, IMapper mapper)
    {
        _ctx = context;
        _mapper = mapper;
    }

    // GET: api/<controller>
    [AuthorizeRoles("MasterdataRead")]
    [HttpGet]
    public async Task<ActionResult<IEnumerable<MemberRole>>> GetMemberRoles()
    {
        // The list is only serialized and never modified, so it is read without change tracking.
        // It is sorted alphabetically by Description, not by Id.
        return await _ctx.MemberRoles.AsNoTracking().OrderBy(x => x.Description).ToListAsync();
    }

    // GET api/<controller>/5
    [AuthorizeRoles("MasterdataRead")]
    [HttpGet("{id}")]
    public async Task<ActionResult<MemberRole>> GetItemById(int id)
    {
        try
        {
            // FirstOrDefaultAsync yields null when no row has this Id, which leads to the 404
            // below.
            var memberrole = await _ctx.MemberRoles.Where(x => x.Id == id).FirstOrDefaultAsync();

            if (memberrole == null)
            {
                Log.Warning("MemberRole item not found, might have been deleted: {Id}", id);
                return NotFound();
            }

            return memberrole;
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    // POST api/<controller>
    [AuthorizeRoles("MasterdataWrite")]
    [HttpPost]
    public async Task<ActionResult<MemberRole>> PostItem([FromBody] MemberRole memberrole)
    {
        try
        {
            Log.Debug("Performing mandatory tests");
            // A new item must arrive with Id 0, so a create can never overwrite an existing row.
            if (memberrole.Id != 0)
            {
                Log.Error("Create called with an existing MemberRole item: id={Id}", memberrole.Id);
                return BadRequest();
            }

            // Validation runs before anything is added to the context. The validator's message is
            // only logged and is not sent back in the 400 response.
            var validator = new MemberRoleValidator();
            if (!ValidationHelper.TryValidate(validator, memberrole, out var validationErrMsg))
            {
                Log.Error("Validation failed for memberrole item: {validationErrMsg}", validationErrMsg);
                return BadRequest();
            }

            Log.Debug("Inserting MemberRole");
            _ctx.MemberRoles.Add(memberrole);
            await _ctx.SaveChangesAsync();

            Log.Debug("Inserted MemberRole");
            // The response returns the same instance that was passed to Add and then saved.
            return Ok(memberrole);
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    // PUT api/<controller>/5
    [AuthorizeRoles("MasterdataWrite")]
    [HttpPut("{id}")]
    public async Task<ActionResult> PutItem(int id, [FromBody] MemberRole memberrole)
    {
        try
        {
            Log.Debug("Performing mandatory tests");
            // The route id and the body Id must agree. For example, PUT api/MemberRoles/5 with a
            // body Id of 7 returns 400 before any lookup.
            if (id != memberrole.Id)
            {
                Log.Error("Validation failed for checklist: {validationErrMsg}", $"ids dont match: {id} / {memberrole.Id}");
                return BadRequest();
            }

            var validator = new MemberRoleValidator();
            if (!ValidationHelper.TryValidate(validator, memberrole, out var validationErrMsg))
            {
                Log.Error("Validation failed for memberrole item: {validationErrMsg}", validationErrMsg);
                return BadRequest();
            }

            // Find returns an entity tracked by the context, so assigning its properties is enough
            // for SaveChangesAsync to write them.
            var item = _ctx.MemberRoles.Find(memberrole.Id);
            if (item == null)
            {
                Log.Warning("MemberRole item not found, might have been deleted: {Id}", memberrole.Id);
                return NotFound();
            }

            // Only Description is copied from the request body. Any other values the client sends
            // are ignored.
            item.Description = memberrole.Description;

            await _ctx.SaveChangesAsync();

            Log.Debug("Updated MemberRole");
            return NoContent();
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    // DELETE api/<controller>/5
    [AuthorizeRoles("MasterdataWrite")]
    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteItem(int id)
    {
        try
        {
            Log.Debug("Performing mandatory tests");
            // Remove needs an entity instance, so the row is loaded first. That also lets a
            // missing id produce 404.
            var memberrole = await _ctx.MemberRoles.FindAsync(id);
            if (memberrole == null)
            {
                Log.Warning("MemberRole item not found, might have been deleted: {Id}", id);
                return NotFound();
            }

            Log.Debug("Deleting MemberRole");
            _ctx.MemberRoles.Remove(memberrole);
            await _ctx.SaveChangesAsync();

            Log.Debug("Deleted MemberRole");
            return NoContent();
        }
        catch (Exception ex)
        {
            throw;
        }
    }
}
