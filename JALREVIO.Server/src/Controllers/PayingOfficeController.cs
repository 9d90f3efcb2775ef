/*
 * Serves paying offices over HTTP, reading them with EF Core no-tracking queries and mapping
 * entities to DTOs through AutoMapper. When a location has no office yet, a location lookup builds
 * an unsaved default office from that location and the catalog entries of the context's
 * DataVersion. Create and update run inside one database transaction: scope the department from
 * the context, validate, force the cash-center property from the location, save, then rebuild the
 * office's PayingOfficesAreas rows with raw SQL in GenerateIncludedAreas. Delete works by location
 * id, clears the location's IsPayingOfficeValid flag and turns a SQL Server constraint error into
 * a conflict response.
 */
using AutoMapper;
using FluentValidation.Results;
using JALREVIO.Client.Helpers;
using JALREVIO.Server.Data;
using JALREVIO.Server.Helpers;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace JALREVIO.Server.Controllers;

/// <summary>
/// The class attribute names both roles, and every action also carries its own attribute naming the
/// single role it needs, read for queries and write for changes.
/// </summary>
[AuthorizeRoles("PayingOfficesRead", "PayingOfficesWrite")]
[Route("api/[controller]")]
[ApiController]
public class PayingOfficeController : ControllerBase
{
    /// <summary>
    /// Besides queries, the context supplies transactions, raw SQL, and the user's DepartmentId,
    /// UserIdent and DataVersion that the write actions use for scoping and versioning.
    /// </summary>
    private readonly ApplicationDbContext _ctx;
    private readonly IMapper _mapper;

    public PayingOfficeController(ApplicationDbContext ctx, IMapper mapper)
    {
        _ctx = ctx;
        _mapper = mapper;
    }

    [AuthorizeRoles("PayingOfficesRead")]
    [HttpGet]
    public async Task<ActionResult<IEnumerable<PayingOfficeDTO>>> GetAllPOs()
    {
        // Loads every office with its property links, each link's catalog property and that
        // property's area; there is no filter or ordering here.
        List<PayingOffice> po = await _ctx.PayingOffices.Include(x => x.PayingOfficesProperties)
            .ThenInclude(x => x.Property)
            .ThenInclude(x => x.Area)
            .AsNoTracking()
            .ToListAsync();
        List<PayingOfficeDTO> PO = _mapper.Map<List<PayingOfficeDTO>>(po);

        return PO;
    }
    
    [AuthorizeRoles("PayingOfficesRead")]
    [HttpGet("List")]
    public async Task<ActionResult<IEnumerable<PayingOfficeListDTO>>> GetListPOs()
    {
        try
        {
            // Same related data as SelectList, ordered by Description; the catch only rethrows, so
            // errors propagate exactly as they would without it.
            List<PayingOffice> po = await _ctx.PayingOffices.Include(x => x.Department)
                .Include(x => x.Responsible)
                .Include(x => x.Location)
                .Include(x => x.IncludedAreas)
                .ThenInclude(x => x.Area)
                .OrderBy(x => x.Description)
                .AsNoTracking()
                .ToListAsync();
            List<PayingOfficeListDTO> PO = _mapper.Map<List<PayingOfficeListDTO>>(po);

            return PO;
        }
        catch (Exception)
        {
            throw;
        }
    }

    [AuthorizeRoles("PayingOfficesRead")]
    [HttpGet("SelectList")]
    public async Task<ActionResult<IEnumerable<PayingOfficeSelectDTO>>> GetSelectList()
    {
        // Identical query to the List action; only the target DTO type differs.
        List<PayingOffice> po = await _ctx.PayingOffices.Include(x => x.Department)
            .Include(x => x.Responsible)
            .Include(x => x.Location)
            .Include(x => x.IncludedAreas)
            .ThenInclude(x => x.Area)
            .OrderBy(x => x.Description)
            .AsNoTracking()
            .ToListAsync();
        List<PayingOfficeSelectDTO> PO = _mapper.Map<List<PayingOfficeSelectDTO>>(po);

        return PO;
    }

    [AuthorizeRoles("PayingOfficesRead")]
    [HttpGet("{id}")]
    public async Task<ActionResult<PayingOfficeDTO>> GetById(int id)
    {
        // Matches on the office's own Id and loads the full property, area and question tree; when
        // nothing matches, the null entity goes through the mapper and is returned as is.
        PayingOffice po = await _ctx.PayingOffices.Include(x => x.PayingOfficesProperties)
            .ThenInclude(x => x.Property)
            .ThenInclude(x => x.Area)
            .ThenInclude(x => x.AreasQuestions)
            .ThenInclude(x => x.Question)
            .Include(x => x.Responsible)
            .Include(x => x.IncludedAreas)
            .Include(x => x.Location)
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.Id == id);
        PayingOfficeDTO PO = _mapper.Map<PayingOfficeDTO>(po);

        return PO;
    }

    [AuthorizeRoles("PayingOfficesRead")]
    [HttpGet("{id}/ByLocation")]
    public async Task<ActionResult<PayingOfficeDTO>> GetByLocationId(int id)
    {
        // Matches on LocationId, not the office Id; if several offices shared a location,
        // FirstOrDefaultAsync would return just one of them.
        PayingOffice po = await _ctx.PayingOffices.Include(x => x.PayingOfficesProperties)
            .ThenInclude(x => x.Property)
            .ThenInclude(x => x.Area)
            .ThenInclude(x => x.AreasQuestions)
            .ThenInclude(x => x.Question)
            .Include(x => x.Responsible)
            .Include(x => x.IncludedAreas)
            .Include(x => x.Location)
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.LocationId == id);
        PayingOfficeDTO PO = _mapper.Map<PayingOfficeDTO>(po);

        // Relies on a null entity mapping to a null DTO, which is how a location without an office
        // is detected.
        if (PO is null)
        {
            // FirstAsync throws when the location id does not exist, so an unknown id yields an
            // exception instead of a default office.
            Location location = await _ctx.Locations.AsNoTracking().FirstAsync(x => x.Id == id);

            // Only catalog entries whose Version equals the context's DataVersion are offered,
            // with their area questions and glossary.
            List<PayingOfficeProperty> properties = await _ctx.PayingOfficePropertyCatalog
                .Include(x => x.Area)
                .ThenInclude(x => x.AreasQuestions)
                .ThenInclude(x => x.Question)
                .Include(x => x.Glossary)
                .AsNoTracking()
                .Where(x => x.Version == _ctx.DataVersion)
                .ToListAsync();

            List<PayingOfficePropertyDTO> propertiesDTO = _mapper.Map<List<PayingOfficePropertyDTO>>(properties);

            // Property 32 is selected if location has cash center 
            PayingOfficePropertyDTO propertyCashCenter = propertiesDTO.Find(p => p.Area?.No == "32" )!;
            // Find returns null when no entry has area No "32"; the null check covers that, and
            // the trailing ! only silences the compiler.
            if (propertyCashCenter != null) propertyCashCenter.Selected = location.HasCashCenter;

            // remove property with id = 0
            for (int i = propertiesDTO.Count - 1; i >= 0; i--)
            {
                // Walks backwards so RemoveAt does not shift entries still to be visited; with
                // three entries and index 1 removed, index 0 is checked next unaffected.
                if (propertiesDTO[i].Id == 0)
                {
                    propertiesDTO.RemoveAt(i);
                }
            }

            // No office exists yet for this location, so a default is built from the location and
            // the current catalog version. Description, responsible and department start as the
            // location's.
            PO = new PayingOfficeDTO
            {
                LocationId = location.Id,
                Description = location.Description,
                ResponsibleId = location.ResponsibleId,
                DepartmentId = location.DepartmentId,
                Properties = propertiesDTO
            };
        }
        // The built default is not saved; it is only a template the client can later send to
        // PostItem.
        return PO;
    }

    [AuthorizeRoles("PayingOfficesWrite")]
    [HttpGet("Empty")]
    public async Task<ActionResult<PayingOfficeDTO>> GetEmptyPO()
    {
        try
        {
            // Same versioned catalog query as the location fallback, but with no location to
            // preset anything from.
            List<PayingOfficeProperty> properties = await _ctx.PayingOfficePropertyCatalog
                .Include(x => x.Area)
                .ThenInclude(x => x.AreasQuestions)
                .ThenInclude(x => x.Question)
                .Include(x => x.Glossary)
                .AsNoTracking()
                .Where(x => x.Version == _ctx.DataVersion)
                .ToListAsync();

            PayingOfficeDTO newPO = new PayingOfficeDTO();
            List<PayingOfficePropertyDTO> pd = _mapper.Map<List<PayingOfficePropertyDTO>>(properties);
            foreach (PayingOfficePropertyDTO property in pd)
            {
                // Clears the owner id so every returned property belongs to no office until one is
                // created.
                property.PayingOfficeId = 0;
            }
            // Added to the DTO's existing Properties list instead of replacing it.
            newPO.Properties.AddRange(pd);
            return newPO;
        }
        catch (Exception)
        {
            throw;
        }
    }

    [AuthorizeRoles("PayingOfficesWrite")]
    [HttpPost]
    public async Task<ActionResult<PayingOfficeDTO>> PostItem(PayingOfficeDTO poDTO)
    {
        // One transaction covers both the EF save and the raw SQL in GenerateIncludedAreas, so
        // office and included areas commit or roll back together; early returns skip Commit, and
        // disposing the uncommitted transaction rolls it back.
        using var ta = _ctx.Database.BeginTransaction();
        try
        {
            Log.Debug("In transaction, perform mandatory tests");

            // A create must carry Id 0; any other value is rejected before anything is written.
            if (poDTO.Id != 0)
            {
                Log.Error("Create called with an existing payingoffice item: id={Id}", poDTO.Id);
                return BadRequest();
            }

            // A null DepartmentId in the context means no department restriction; otherwise the
            // office must belong to the user's department.
            if (_ctx.DepartmentId is not null && _ctx.DepartmentId != poDTO.DepartmentId)
            {
                Log.Error("Denied: User {user} with dept id {userDepartment} inserting data for dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, poDTO.DepartmentId);
                return Forbid();
            }

            // Validation failures are logged only; the client receives a bare 400 with no details.
            if (!ValidationHelper.TryValidate(new PayingOfficeDTOValidator(), poDTO, out List<ValidationFailure>? errorMsgs))
            {
                Log.Error("Validation failed for payingoffice item: {validationErrMsg}", errorMsgs);
                return BadRequest();
            }

            // Find returns a tracked location, so the IsPayingOfficeValid change below is written
            // by the same SaveChangesAsync.
            Location? location = _ctx.Locations.Find(poDTO.LocationId);
            if (location is null)
            {
                Log.Error("Cannot find location with id {id} for payingoffice.", poDTO.LocationId);
                return BadRequest();
            }

            // Property 32 is selected if location has cash center
            PayingOfficePropertyDTO? propertyCashCenter = poDTO.Properties.Find(p => p.Area?.No == "32" );
            // Overrides whatever Selected value the client sent with the location's HasCashCenter
            // flag.
            if (propertyCashCenter != null) propertyCashCenter.Selected = location.HasCashCenter;

            PayingOffice po = new PayingOffice();
            _mapper.Map<PayingOfficeDTO, PayingOffice>(poDTO, po);

            // The version is stamped from the context, not taken from the DTO.
            po.Version = _ctx.DataVersion;
            _ctx.PayingOffices.Add(po);
            location.IsPayingOfficeValid = true;

            // Must run before GenerateIncludedAreas so the office has its generated Id and its
            // property links exist as rows for the SQL to read.
            await _ctx.SaveChangesAsync();

            // generate included areas
            await GenerateIncludedAreas(po.Id);
            Log.Debug("Generated IncludedAreas");

            ta.Commit();
            Log.Debug("After commit");
            return NoContent();
        }
        catch (Exception)
        {
            ta.Rollback();
            throw;
        }
    }


    [AuthorizeRoles("PayingOfficesWrite")]
    [HttpPut("{id}")]
    public async Task<ActionResult<PayingOfficeDTO>> PutPayingOffice(int id, PayingOfficeDTO poDTO)
    {
        using var ta = _ctx.Database.BeginTransaction();
        try
        {
            Log.Debug("In transaction, perform mandatory tests");

            // The route id and the body id must agree, so one office cannot be written under
            // another's URL.
            if (id != poDTO.Id)
            {
                Log.Error("Validation failed for checklist: {validationErrMsg}", $"ids dont match: {id} / {poDTO.Id}");
                return BadRequest();
            }

            // Checks the incoming department; the check after loading checks the stored one, so a
            // user can neither move an office into nor out of a foreign department.
            if (_ctx.DepartmentId is not null && _ctx.DepartmentId != poDTO.DepartmentId)
            {
                Log.Error("Denied: User {user} with dept id {userDepartment} updating data for dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, poDTO.DepartmentId);
                return Forbid();
            }

            if (!ValidationHelper.TryValidate(new PayingOfficeDTOValidator(), poDTO, out List<ValidationFailure>? errorMsgs))
            {
                Log.Error("Validation failed for payingoffice item: {validationErrMsg}", errorMsgs);
                return BadRequest();
            }

            // Loaded without tracking, so the entity and its location must be attached by hand
            // through explicit entity states below.
            PayingOffice? po = await _ctx.PayingOffices.Where(x => x.Id == poDTO.Id).Include(x => x.Location)
                .AsNoTracking().FirstOrDefaultAsync();

            if (po is null)
            {
                Log.Warning("PayingOffice item not found, might have been deleted: {Id}", id);
                return NotFound();
            }

            if (_ctx.DepartmentId is not null && _ctx.DepartmentId != po.DepartmentId)
            {
                Log.Error("Denied: User {user} with dept id {userDepartment} updating data from dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, po.DepartmentId);
                return Forbid();
            }

            Log.Debug("Updating payingoffice");

            // Property 32 is selected if location has cash center 
            PayingOfficePropertyDTO? propertyCashCenter = poDTO.Properties.Find(p => p.Area?.No == "32");
            // Uses the stored location's flag, not any location data the client sent.
            if (propertyCashCenter != null) propertyCashCenter.Selected = po.Location.HasCashCenter;

            // The query did not include PayingOfficesProperties, so that collection on the entity
            // comes entirely from this mapping of the DTO.
            _mapper.Map<PayingOfficeDTO, PayingOffice>(poDTO, po);

            // save properties
            await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                    DELETE FROM PayingOfficesProperties WHERE PayingOfficeId={poDTO.Id}; 
                ");
            
            // The SQL above removed every existing link row of this office; marking each mapped
            // link Added re-inserts the DTO's set, replacing the old one wholesale.
            foreach (PayingOfficesProperties payingOfficesProperty in po.PayingOfficesProperties)
            {
                _ctx.Entry(payingOfficesProperty).State = EntityState.Added;
            }

            // Marking the untracked entity Modified makes SaveChangesAsync update all its columns
            // from the mapped values.
            _ctx.Entry(po).State = EntityState.Modified;

            // The location is untracked too, so without the explicit Modified state the flag
            // change would not be saved; every loaded location column is written back.
            po.Location.IsPayingOfficeValid = true;
            _ctx.Entry(po.Location).State = EntityState.Modified;

            await _ctx.SaveChangesAsync();
            Log.Debug("Updated payingoffice");

            // generate included areas
            await GenerateIncludedAreas(po.Id);
            Log.Debug("Generated IncludedAreas");

            ta.Commit();
            Log.Debug("After commit");
            return NoContent();
        }
        catch (Exception)
        {
            ta.Rollback();
            throw;
        }
    }

    /// <summary>
    /// Rebuilds the office's PayingOfficesAreas rows: deletes them, then walks a recursive CTE.
    /// Roots are the office's properties with empty Parents that are Fixed or selected; each step
    /// adds properties whose semicolon list of Parents contains the No of a property already in the
    /// tree and that are also Fixed or selected. Wrapping both sides in semicolons makes ";3.3;"
    /// match ";3.2;3.3;" but not ";13.3;". A property is reached only through an included parent.
    /// Each reached property's area is inserted with its Sort and Description. It runs inside the
    /// caller's transaction, after the property links are saved.
    /// </summary>
    private async Task GenerateIncludedAreas(int payingOfficeId)
    {
        // Remove included areas
        await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                    DELETE 
                    FROM   PayingOfficesAreas
                    WHERE  PayingOfficeId = {payingOfficeId}
                ");

        // Generate included areas

        // recursion uses created tree because hierarchy in property catalog may not be found by id or no property.
        // ex: 3.2/3.3 have parent 3.0 which isnt in DB.
        await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                    WITH SelectedPropertiesTree (
                        PropertyId, Selected, Type, No, Description, AreaId, ParentId
                    ) 
                    AS (SELECT t1.PropertyId, t1.Selected, t2.Type, t2.No, t2.Description, t2.AreaId, null 
                        FROM   PayingOfficesProperties t1
                        INNER  JOIN PayingOfficePropertyCatalog t2 on t1.PropertyId = t2.Id
                        WHERE  t1.PayingOfficeId = {payingOfficeId}
                        AND    coalesce(t2.parents, '') = ''
	                    AND    (t2.type = 'Fixed' OR t1.Selected = 1)
                        UNION ALL
                        SELECT t1.PropertyId, t1.Selected, t2.Type, t2.No, t2.Description, t2.AreaId, SelectedPropertiesTree.PropertyId
                        FROM   PayingOfficesProperties t1 
                        INNER  JOIN PayingOfficePropertyCatalog t2 on t1.PropertyId = t2.Id
                        INNER  JOIN SelectedPropertiesTree on charindex(';'+SelectedPropertiesTree.No+';', ';'+t2.Parents+';') > 0
                        WHERE  t1.PayingOfficeId = {payingOfficeId}
	                    AND    (t2.type = 'Fixed' OR t1.Selected = 1)
                    )
                    INSERT INTO PayingOfficesAreas
                        (PayingOfficeId, AreaId, AreaSort, AreaDescription)
                    SELECT {payingOfficeId}, t10.AreaId, t11.Sort, t11.Description
                    FROM   SelectedPropertiesTree t10
                    INNER  JOIN Areas t11 ON t10.AreaId = t11.Id
                    ORDER  BY t11.Sort
                ");
    }

    [AuthorizeRoles("PayingOfficesWrite")]
    [HttpDelete("{locationId}")]
    public async Task<IActionResult> DeletePayingOffice(int locationId)
    {
        using var ta = _ctx.Database.BeginTransaction();
        try
        {
            Log.Debug("In transaction, perform mandatory tests");

            // Looked up by location id and tracked with its Location, so removal and the flag
            // change go out in one save.
            PayingOffice? po = await _ctx.PayingOffices.Where(x => x.LocationId == locationId).Include(x => x.Location)
                .FirstOrDefaultAsync();

            if (po is null)
            {
                Log.Warning("PayingOffice item not found, might have been deleted: {Id}", locationId);
                return NotFound();
            }

            // Only the stored office's department is checked, as no DTO is sent on delete.
            if (_ctx.DepartmentId is not null && _ctx.DepartmentId != po.DepartmentId)
            {
                Log.Error("Denied: User {user} with dept id {userDepartment} deleting data for dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, po.DepartmentId);
                return Forbid();
            }

            Log.Debug("Deleting payingoffice");
            try
            {
                // Cleared before the save so the location flag and the removal succeed or fail
                // together.
                po.Location.IsPayingOfficeValid = false;
                _ctx.PayingOffices.Remove(po);

                await _ctx.SaveChangesAsync();
                Log.Debug("Deleted payingoffice");
            }
            catch (DbUpdateException ex)
            {
                Log.Debug("Deletion failed");
                // SQL Server error 547 is a constraint conflict; it returns 409 with body
                // "Checklists", and the uncommitted transaction rolls back on dispose.
                if (ex.InnerException is Microsoft.Data.SqlClient.SqlException sqlEx && sqlEx.Number == 547)
                {
                    return Conflict("Checklists");
                }

                // Any other database error reaches the outer catch, which rolls back and rethrows.
                throw;
            }

            ta.Commit();
            Log.Debug("After commit");
            return NoContent();
        }
        catch (Exception)
        {
            ta.Rollback();
            throw;
        }
    }
}
