/*
 * Serves the HTTP API for locations over the tenant's database context. Read endpoints load
 * locations with related data and map them to DTOs. Write endpoints validate the input, check the
 * caller's department and save their work. Create and update pass the DTO's file links through
 * UpsertAttachments, which moves new uploads into place, and then rebuild the location's derived
 * area rows with GenerateIncludedAreas from its saved category links. Update and delete drop
 * unwanted file links through DeleteStaleAttachments, which queues files in
 * _fileEntriesToDeleteAfterCommit so they leave disk only after the database work succeeds.
 */
using AutoMapper;
using ClosedXML.Excel;
using JALREVIO.Client.Helpers;
using JALREVIO.Server.Data;
using JALREVIO.Server.Helpers;
using JALREVIO.Server.Services;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Serilog;
using System.Net.Http.Headers;

namespace JALREVIO.Server.Controllers
{
    [AuthorizeRoles("PayingOfficesRead", "PayingOfficesWrite")]
    [Route("api/[controller]")]
    [ApiController]
    public class LocationsController : ControllerBase
    {
        private readonly ApplicationDbContext _ctx;
        private readonly IMapper _mapper;
        private readonly FileService _fileService;
        /// <summary>
        /// Holds file entries that DeleteStaleAttachments marks for deletion. They are removed from
        /// disk only after the database changes are committed or saved, so a failed save leaves the
        /// stored files in place. The list lives as long as this controller instance.
        /// </summary>
        private readonly List<FileEntry> _fileEntriesToDeleteAfterCommit = new();

        public LocationsController(IWebHostEnvironment env, ApplicationDbContext context, IMapper mapper, IConfiguration config)
        {
            _ctx = context;
            _mapper = mapper;
            // Each controller builds its own FileService from the context's tenant number, the
            // content root and the configured DocumentsPath setting.
            _fileService = new FileService(context.TenantNo, env.ContentRootPath, config.GetValue<string>("DocumentsPath")!);
        }

        [HttpGet]
        public async Task<ActionResult<IEnumerable<Location>>> GetAllItems()
        {
            try
            {
                // Read-only load with the department, sorted by description. The entities are
                // returned as they are, without DTO mapping.
                var dataList = await _ctx.Locations
                    .Include(x => x.Department)
                    .OrderBy(x => x.Description)
                    .AsNoTracking()
                    .ToListAsync();

                return Ok(dataList);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpGet("IndexList")]
        public async Task<ActionResult<IEnumerable<LocationIndexDTO>>> GetIndexList()
        {
            try
            {
                // Loads everything the index DTO needs in one query: department, responsible,
                // category links with their categories, and file links with their file entries. No
                // tracking is needed because nothing is saved.
                var dataList = await _ctx.Locations
                    .Include(x => x.Department)
                    .Include(x => x.Responsible)
                    .Include(x => x.LocationsCategories)
                    .ThenInclude(x => x.Category)
                    .Include(x => x.LocationsFileEntries)
                    .ThenInclude(x => x.FileEntry)
                    .OrderBy(x => x.Description)
                    .AsNoTracking()
                    .ToListAsync();

                var dataListDTO = _mapper.Map<List<LocationIndexDTO>>(dataList);

                return Ok(dataListDTO);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpGet("SelectList")]
        public async Task<ActionResult<IEnumerable<LocationSelectDTO>>> GetSelectList()
        {
            try
            {
                // The select list carries the derived areas from IncludedAreas, which
                // GenerateIncludedAreas maintains.
                var dataList = await _ctx.Locations
                    .Include(x => x.Department)
                    .Include(x => x.Responsible)
                    .Include(x => x.IncludedAreas).ThenInclude(x => x.Area)
                    .OrderBy(x => x.Description)
                    .AsNoTracking()
                    .ToListAsync();

                var dataListDTO = _mapper.Map<List<LocationSelectDTO>>(dataList);

                return Ok(dataListDTO);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [AuthorizeRoles("PayingOfficesRead")]
        [HttpGet("{id}")]
        public async Task<ActionResult<LocationDTO>> GetItemById(int id)
        {
            try
            {
                Location? location = await _ctx.Locations
                    .Where(x => x.Id == id)
                    .Include(x => x.Department)
                    .Include(x => x.LocationsCategories)
                    .Include(x => x.LocationsFileEntries)
                    .ThenInclude(x => x.FileEntry)
                    .OrderBy(x => x.Description)
                    .FirstOrDefaultAsync();

                // A missing id answers 404 and is logged as a warning rather than an error.
                if (location == null)
                {
                    Log.Warning("Location item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }

                LocationDTO locationDTO = _mapper.Map<LocationDTO>(location);

                return locationDTO;
            }
            catch (Exception)
            {
                throw;
            }
        }

        [AuthorizeRoles("PayingOfficesWrite")]
        [HttpPost]
        public async Task<ActionResult<Location>> PostItem(LocationDTO locDTO)
        {
            // Every database step below runs inside this transaction. An early return disposes it
            // without Commit, which rolls back what was saved so far.
            using var transaction = _ctx.Database.BeginTransaction();
            try
            {
                Log.Debug("Performing mandatory tests");

                // A create must carry Id 0; any other value means the caller sent an existing
                // location.
                if (locDTO.Id != 0)
                {
                    Log.Error("Create called with an existing location item: id={Id}", locDTO.Id);
                    return BadRequest();
                }
                // A null DepartmentId on the context puts no department limit on the caller.
                // Otherwise the new location must belong to the caller's own department.
                if (_ctx.DepartmentId != null && _ctx.DepartmentId != locDTO.DepartmentId)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} inserting data for dept id {dataDepartment}",_ctx.UserIdent, _ctx.DepartmentId, locDTO.DepartmentId);
                    return Forbid();
                }
                if (!ValidationHelper.TryValidate(new LocationDTOValidator(), locDTO, out var validationErrors))
                {
                    Log.Error("Validation failed for location item: {validationErrMsg}", validationErrors);
                    return BadRequest();
                }

                Log.Debug("Inserting location");

                // dto nach db
                var loc = _mapper.Map<Location>(locDTO);
                // New rows are stamped with the context's current data version, the same version
                // the area and category queries filter on.
                loc.Version = _ctx.DataVersion;

                _ctx.Locations.Add(loc);
                // Saving first gives the location its Id, which its attachments' folder needs.
                await _ctx.SaveChangesAsync();

                // A rejected file reference aborts the whole create with 400.
                if (!UpsertAttachments(locDTO, loc))
                {
                    return BadRequest();
                }

                await _ctx.SaveChangesAsync();

                Log.Debug("Inserted location");

                // The response DTO is mapped before GenerateIncludedAreas runs; those rows are
                // written by SQL and are not loaded into loc.
                LocationDTO newLocDTO = _mapper.Map<LocationDTO>(loc);

                // Runs after both saves so the location's category links exist in the database,
                // where the raw SQL reads them.
                await GenerateIncludedAreas(loc.Id);

                Log.Debug("Updated included areas");

                transaction.Commit();

                Log.Debug("After commit");

                return Ok(newLocDTO);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [AuthorizeRoles("PayingOfficesWrite")]
        [HttpPut("{id}")]
        public async Task<ActionResult> PutItem(int id, LocationDTO locationDTO)
        {
            using var transaction = _ctx.Database.BeginTransaction();
            try
            {
                Log.Debug("Performing mandatory tests");

                // The route id and the body id must agree.
                if (id != locationDTO.Id)
                {
                    Log.Error("Validation failed for location: {validationErrMsg}", $"ids dont match: {id} / {locationDTO.Id}");
                    return BadRequest();
                }
                if (_ctx.DepartmentId != null && _ctx.DepartmentId != locationDTO.DepartmentId)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} updating data for dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, locationDTO.DepartmentId);
                    return Forbid();
                }
                if (!ValidationHelper.TryValidate(new LocationDTOValidator(), locationDTO, out var validationErrors))
                {
                    Log.Error("Validation failed for location item: {validationErrMsg}", validationErrors);
                    return BadRequest();
                }

                // Loaded with tracking and with its file links, so that the mapping below and
                // UpsertAttachments change tracked entities and existing links can be matched.
                var locationDB = await _ctx.Locations
                    .Include(x => x.LocationsFileEntries)
                    .ThenInclude(x => x.FileEntry)
                    .Where(x => x.Id == locationDTO.Id)
                    .FirstOrDefaultAsync();

                if (locationDB == null)
                {
                    Log.Warning("Location item not found, might have been deleted: {Id}", locationDTO.Id);
                    return NotFound();
                }
                // The stored row is checked as well as the DTO. Together the two checks stop a
                // department-bound user from moving a location into or out of their department.
                if (_ctx.DepartmentId != null && _ctx.DepartmentId != locationDB.DepartmentId)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} updating data from dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, locationDB.DepartmentId);
                    return Forbid();
                }

                Log.Debug("Updating location");

                // Copies the DTO onto the tracked entity; nothing reaches the database until the
                // next SaveChangesAsync.
                _mapper.Map(locationDTO, locationDB);

                // Clear existing LocationsCategories
                await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                    DELETE FROM LocationsCategories WHERE LocationId={locationDB.Id}; 
                ");

                // Unlike create, the existing links are loaded here, so file entries that are
                // already linked get only their description updated.
                if (!UpsertAttachments(locationDTO, locationDB))
                {
                    return BadRequest();
                }

                // This save writes the mapped fields and the new attachments and fills in the new
                // FileEntryIds. DeleteStaleAttachments needs those ids to tell new links from
                // stale ones.
                await _ctx.SaveChangesAsync();

                // Removes any stored link whose FileEntryId is not in the DTO's list. The second
                // save writes those deletions and the counter changes.
                await DeleteStaleAttachments(locationDTO.Id, locationDTO.LocationsFileEntries);
                await _ctx.SaveChangesAsync();
                Log.Debug("Updated location");

                // Rebuilt after the category links are saved, since the SQL derives areas from
                // them.
                await GenerateIncludedAreas(locationDB.Id);

                Log.Debug("Updated included areas");

                Log.Debug("Cascading PayingOffices");

                // Sets the Selected flag to the location's HasCashCenter value. It applies to the
                // properties of this location's paying offices whose catalog entries belong to
                // area number '32' of the current data version.
                await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                    UPDATE PayingOfficesProperties
                    SET    Selected = {locationDB.HasCashCenter}
                    WHERE  PayingOfficeId IN (SELECT po.Id FROM PayingOffices po WHERE po.LocationId = {locationDB.Id})
                    AND    PropertyId IN (SELECT c.Id
                                          FROM   PayingOfficePropertyCatalog c
                                          INNER  JOIN Areas a ON a.Id = c.AreaId
                                          WHERE  a.No = '32'
                                          AND    a.Version = {_ctx.DataVersion})
                ");

                // Keeps each paying office at this location in step with the location's
                // description and department.
                await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                    UPDATE PayingOffices
                    SET    Description = {locationDB.Description},
                           DepartmentId = {locationDB.DepartmentId}
                    WHERE  LocationId = {locationDB.Id}
                ");
                await _ctx.SaveChangesAsync();

                Log.Debug("Cascaded PayingOffices");

                transaction.Commit();
                // Files are deleted only after Commit, so a rollback never leaves file entries
                // pointing at removed files.
                foreach (var fileEntry in _fileEntriesToDeleteAfterCommit) _fileService.Delete(fileEntry);

                Log.Debug("After commit");

                return NoContent();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Replaces all LocationsAreas rows of one location. The insert takes building-scope areas
        /// with derived areas of the current data version that are either reached through a
        /// category the location holds or have no category of their own version; UNION drops
        /// duplicates. Example: area A tied to a held category and area B with no categories are
        /// both inserted, while area D, whose categories the location does not hold, is left out.
        /// The SQL runs on the context's connection and so inside the caller's transaction.
        /// </summary>
        private async Task GenerateIncludedAreas(int locationId)
        {
            await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                    DELETE 
                    FROM   LocationsAreas
                    WHERE  LocationId = {locationId}
                ");

            await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                    INSERT INTO LocationsAreas
                        (LocationId, AreaId, AreaSort, AreaDescription)
                    SELECT {locationId}, Areas.Id, Areas.Sort, Areas.Description    -- alle bereiche, die durch kategorien des gebäude gezogen werden
                    FROM   Areas
                    INNER  JOIN Categories ON Categories.AreaId = Areas.Id
                    INNER  JOIN LocationsCategories ON LocationsCategories.CategoryId = Categories.Id
                    WHERE  Areas.Scope IN (SELECT Id FROM AreaScopes WHERE TesteeScope = {"building"} AND HasDerivedAreas = 1)
                    AND    Areas.Version = {_ctx.DataVersion}
                    AND    LocationsCategories.LocationId = {locationId}
                    UNION
                    SELECT {locationId}, Areas.Id, Areas.Sort, Areas.Description    -- alle bereiche, die keine einschränkung durch kategorien haben
                    FROM   Areas 
                    WHERE  NOT EXISTS (SELECT '*' FROM Categories WHERE Categories.AreaId = Areas.Id AND Categories.Version = Areas.Version)
                    AND    Areas.Scope IN (SELECT Id FROM AreaScopes WHERE TesteeScope = {"building"} AND HasDerivedAreas = 1)
                    AND    Areas.Version = {_ctx.DataVersion}
                ");
        }

        [AuthorizeRoles("PayingOfficesWrite")]
        [HttpDelete("{id}")]
        public async Task<IActionResult> DeleteItem(int id)
        {
            try
            {
                Log.Debug("Performing mandatory tests");

                // FindAsync loads the location without its links; the department check uses its
                // stored DepartmentId.
                var location = await _ctx.Locations.FindAsync(id);
                if (location == null)
                {
                    Log.Warning("Location item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }
                if (_ctx.DepartmentId != null && _ctx.DepartmentId != location.DepartmentId)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} deleting data for dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, location.DepartmentId);
                    return Forbid();
                }

                Log.Debug("Deleting location");

                // An empty list marks every file link of the location as stale. Each link is
                // deleted, and its file entry is either deleted or has its usage count lowered.
                await DeleteStaleAttachments(id, new List<LocationsFileEntries>());
                _ctx.Locations.Remove(location);
                // One save deletes the links, the file entries and the location together; no
                // explicit transaction is opened here.
                await _ctx.SaveChangesAsync();
                // Files are removed from disk only when the save succeeded.
                foreach (var fileEntry in _fileEntriesToDeleteAfterCommit) _fileService.Delete(fileEntry);

                Log.Debug("Deleted location");

                return NoContent();
            }
            catch (DbUpdateException ex)
            {
                Log.Debug("Deletion failed");

                // A SqlException with number 547 is answered with 409 Conflict and the text
                // Checklists; any other update failure is rethrown.
                if(ex.InnerException is Microsoft.Data.SqlClient.SqlException sqlEx && sqlEx.Number == 547)
                {
                    return Conflict("Checklists");
                }
                throw;
            }
        }

        /// <summary>
        /// create/update attachments
        /// </summary>
        private bool UpsertAttachments(LocationDTO locationDTO, Location locations)
        {
            foreach (var locationFileEntry in locationDTO.LocationsFileEntries)
            {
                // A link with FileEntryId 0 is new. Otherwise it is looked up among the location's
                // loaded links by file entry id and location id.
                var attachment = locationFileEntry.FileEntryId == 0 ? null : locations.LocationsFileEntries.FirstOrDefault(x => x.FileEntryId == locationFileEntry.FileEntryId && x.LocationId == locationFileEntry.LocationId);

                if (attachment != null)
                {
                    // already assigned, update description only
                    attachment.FileEntry.Description = locationFileEntry.FileEntry.Description;
                    _ctx.Entry(attachment.FileEntry).State = EntityState.Modified;
                }
                else if (locationFileEntry.FileEntry.Id < 1)
                {
                    // new assignment and file: move incoming file to its destination, set back reference in dto, set Added state.
                    locationFileEntry.Location = locations;
                    locations.LocationsFileEntries.Add(locationFileEntry);
                    // Marking both the file entry and the link Added makes the next
                    // SaveChangesAsync insert them.
                    _ctx.Entry(locationFileEntry.FileEntry).State = EntityState.Added;

                    (locationFileEntry.FileEntry.StorageLocation, locationFileEntry.FileEntry.Variant1StorageLocation)
                        = _fileService.MoveFileFromIncoming("Locations", locations.Id, locationFileEntry.FileEntry.StorageLocation, locationFileEntry.FileEntry.IsImage());

                    // The move fills StorageLocation and Variant1StorageLocation, and the second
                    // variant is cleared.
                    locationFileEntry.FileEntry.Variant2StorageLocation = null;

                    // A new file starts with one user, and DeleteStaleAttachments counts down from
                    // this value.
                    locationFileEntry.FileEntry.UsageCounter = 1;

                    _ctx.Entry(locationFileEntry).State = EntityState.Added;
                }
                else
                {
                    // trying to reference an existing file but not yet assigned deny to ensure integrity
                    Log.Error("Denied: location {Id} referencing file entry {FileEntryId}", locations.Id, locationFileEntry.FileEntry.Id);
                    // Stops at the first rejected link; links handled earlier in the loop are
                    // already changed in the context.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Works on the stored links, not the tracked collection. Each stored link whose
        /// FileEntryId is missing from newLocationsFileEntries is marked Deleted. Example: stored
        /// links point to entries 5 and 8 and the list holds only 5, so the link to 8 goes. If
        /// entry 8 has UsageCounter 1, it is deleted and queued for disk removal; if it has 3, the
        /// counter drops to 2 and the file stays. The changes wait for the caller's
        /// SaveChangesAsync.
        /// </summary>
        private async Task DeleteStaleAttachments(int locationId, List<LocationsFileEntries> newLocationsFileEntries)
        {
            List<int> usedFileEntryIds = newLocationsFileEntries.Select(x => x.FileEntryId).ToList();

            var staleAttachments = await _ctx.LocationsFileEntries
                .Where(x => x.LocationId == locationId)
                .Include(x => x.FileEntry)
                .ToListAsync();
            foreach (var locationFileEntry in staleAttachments)
            {
                if (!usedFileEntryIds.Contains(locationFileEntry.FileEntryId))
                {
                    if (locationFileEntry.FileEntry.UsageCounter <= 1)
                    {
                        _fileEntriesToDeleteAfterCommit.Add(locationFileEntry.FileEntry);
                        _ctx.Entry<FileEntry>(locationFileEntry.FileEntry).State = EntityState.Deleted;
                    }
                    else
                    {
                        locationFileEntry.FileEntry.UsageCounter--;
                        _ctx.Entry<FileEntry>(locationFileEntry.FileEntry).State = EntityState.Modified;
                    }
                    _ctx.Entry<LocationsFileEntries>(locationFileEntry).State = EntityState.Deleted;
                }
            }
        }

        /// <summary>
        /// This method returns all categories for locations
        /// </summary>
        [AuthorizeRoles("PayingOfficesRead")]
        [HttpGet("Categories")]
        public async Task<ActionResult<List<Category>>> GetAllCategories()
        {
            try
            {
                // Returns only categories flagged for locations in the context's current data
                // version, each with its glossary.
                List<Category> categories = await _ctx.Categories
                    .Include(x => x.Glossary)
                    .Where(x => x.ForLocations == true && x.Version == _ctx.DataVersion)
                    .AsNoTracking()
                    .ToListAsync();

                return Ok(categories);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
