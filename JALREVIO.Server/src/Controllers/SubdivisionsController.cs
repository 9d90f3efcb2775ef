/*
 * Serves REST endpoints under api/Subdivisions to list, read, create, update and delete
 * Subdivision records through the injected ApplicationDbContext. The list is sorted by
 * Description. Create and update first check ids, then run SubdivisionValidator through
 * ValidationHelper, and answer 400 when a check fails. Update and delete answer 404 when the row
 * is gone. Each write ends with a single SaveChangesAsync call, and every action logs through the
 * static Serilog logger.
 */
using FluentValidation;
using FluentValidation.Results;
using JALREVIO.Client.Helpers;
using JALREVIO.Server.Data;
using JALREVIO.Server.Helpers;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace JALREVIO.Server.Controllers
{
    [AuthorizeRoles("MasterdataRead", "MasterdataWrite")]
    [Route("api/[controller]")]
    [ApiController]
    public class SubdivisionsController : ControllerBase
    {
        private readonly ApplicationDbContext _ctx;

        public SubdivisionsController(ApplicationDbContext context)
        {
            _ctx = context;
        }

        [AuthorizeRoles("MasterdataRead")]
        [HttpGet]
        public async Task<ActionResult<IEnumerable<Subdivision>>> GetSubdivisions()
        {
            // AsNoTracking keeps the returned rows out of the context's change tracker, because
            // this list is only read and serialized.
            return await _ctx.Subdivisions.OrderBy(x => x.Description).AsNoTracking().ToListAsync();
        }

        [AuthorizeRoles("MasterdataRead")]
        [HttpGet("{id}")]
        public async Task<ActionResult<Subdivision>> GetItemById(int id)
        {
            try
            {
                // FirstOrDefaultAsync yields null when no row has this id, and the type pattern
                // turns that null into the 404 branch.
                if (await _ctx.Subdivisions.Where(x => x.Id == id).FirstOrDefaultAsync() is not Subdivision e)
                {
                    Log.Warning("Subdivision item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }
                return e;
            }
            catch
            {
                throw;
            }
        }

        [AuthorizeRoles("MasterdataWrite")]
        [HttpPost]
        public async Task<ActionResult<Subdivision>> PostItem(Subdivision subdivision)
        {
            try
            {
                Log.Debug("Performing mandatory tests");

                // A new item must arrive with Id 0; a body such as {"Id": 7} is refused with 400
                // before validation runs.
                if (!(subdivision.Id == 0))
                {
                    Log.Error("Create called with an existing Subdivision item: id={Id}", subdivision.Id);
                    return BadRequest();
                }

                // On failure the out list holds the validator's failures, which are logged and not
                // returned to the caller.
                if (!ValidationHelper.TryValidate(new SubdivisionValidator(), subdivision, out List<ValidationFailure> validationErrors))
                {
                    Log.Error("Validation failed for subdivision item: {validationErrMsg}", validationErrors);
                    return BadRequest();
                }

                Log.Debug("Inserting Subdivision");
                _ctx.Subdivisions.Add(subdivision);
                // After saving, any store-generated values, such as the key, are written back into
                // subdivision, so the 200 response carries them.
                await _ctx.SaveChangesAsync();
                Log.Debug("Inserted Subdivision");
                return Ok(subdivision);
            }
            catch
            {
                throw;
            }
        }

        [AuthorizeRoles("MasterdataWrite")]
        [HttpPut("{id}")]
        public async Task<ActionResult> PutItem(int id, Subdivision subdivision)
        {
            try
            {
                Log.Debug("Performing mandatory tests");

                // The route id and the body id must agree: PUT api/Subdivisions/5 with body Id 6
                // returns 400.
                if (id != subdivision.Id)
                {
                    Log.Error("Validation failed for checklist: {validationErrMsg}", $"ids dont match: {id} / {subdivision.Id}");
                    return BadRequest();
                }

                if (!ValidationHelper.TryValidate(new SubdivisionValidator(), subdivision, out List<ValidationFailure> validationErrors))
                {
                    Log.Error("Validation failed for subdivision item: {validationErrMsg}", validationErrors);
                    return BadRequest();
                }

                // Find returns an entity the context already tracks, or else queries the database;
                // null means the row no longer exists.
                if (_ctx.Subdivisions.Find(subdivision.Id) is not Subdivision entity)
                {
                    Log.Warning("Subdivision item not found, might have been deleted: {Id}", subdivision.Id);
                    return NotFound();
                }

                // Only Description is copied onto the tracked entity, so other properties sent in
                // the body are ignored, and change tracking turns this into the update that
                // SaveChangesAsync writes.
                entity.Description = subdivision.Description;
                await _ctx.SaveChangesAsync();
                Log.Debug("Updated Subdivision");
                return NoContent();
            }
            catch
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

                // A missing row gives 404 rather than an error, so deleting the same id twice
                // reports NotFound the second time.
                if (await _ctx.Subdivisions.FindAsync(id) is not Subdivision entity)
                {
                    Log.Warning("Subdivision item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }

                Log.Debug("Deleting Subdivision");
                _ctx.Subdivisions.Remove(entity);
                await _ctx.SaveChangesAsync();
                Log.Debug("Deleted Subdivision");
                return NoContent();
            }
            catch
            {
                throw;
            }
        }
    }
}
