/*
 * Serves the REST endpoints for inspection checklists: listing and reading them, creating,
 * editing, deleting and closing them, and reading and saving their checkpoints with attached
 * files. Each write action opens one database transaction. Entity changes go through the EF Core
 * context, while bulk work runs as raw SQL on the same connection, so a failure anywhere rolls the
 * whole request back; that bulk work is generating checkpoints and glossary rows, recounting
 * answers and creating defects. Create and edit regenerate checkpoints from the questions of the
 * selected areas and then recount, and saving checkpoints also recounts. Closing stamps the tested
 * subject and turns failed answers into defects. Writes compare the context's department with the
 * data, and a checklist accepts edits only while its state is Working.
 */
using AutoMapper;
using FluentValidation;
using Microsoft.AspNetCore.Mvc;
using JALREVIO.Server.Data;
using JALREVIO.Server.Helpers;
using JALREVIO.Server.Identity;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Serilog;
using FluentValidation.Results;
using Microsoft.EntityFrameworkCore;
using JALREVIO.Server.Services;

namespace JALREVIO.Server.Controllers
{
    /// <summary>
    /// Lists both the read and the write role at class level; every action also carries its own
    /// attribute naming the single role it needs.
    /// </summary>
    [AuthorizeRoles(new[]{ Roles.ChecklistsRead, Roles.ChecklistsWrite })]
    [Route("api/[controller]")]
    [ApiController]
    public class ChecklistsController : ControllerBase
    {
        // The context supplies more than the tables: the actions read its DepartmentId, UserIdent,
        // TenantNo and DataVersion to check access, write logs and stamp versions.
        private readonly ApplicationDbContext _ctx;
        private readonly IMapper _mapper;
        private readonly FileService _fileService;
        // File entries whose stored files must be removed from disk. PutCheckpoints collects them
        // and deletes the files only after the transaction commits, so a rollback never leaves
        // database rows pointing at files that are already gone. The list lives on the controller
        // instance, which ASP.NET Core creates per request.
        private readonly List<FileEntry> _fileEntriesToDeleteAfterCommit = new();

        public ChecklistsController(IWebHostEnvironment env,ApplicationDbContext context, IMapper mapper, IConfiguration config)
        {
            _ctx = context;
            _mapper = mapper;
            // The file service is built for the context's tenant, rooted at the content root and
            // the configured DocumentsPath setting, which falls back to an empty string when the
            // setting is absent.
            _fileService = new FileService(context.TenantNo, env.ContentRootPath, config.GetValue<string>("DocumentsPath") ?? string.Empty);
        }

        // GET: api/Checklists
        [AuthorizeRoles(new[] { Roles.ChecklistsRead })]
        [HttpGet]
        public async Task<ActionResult<IEnumerable<Checklist>>> GetChecklists()
        {
            // Returns every checklist with its department, paying office, responsible person,
            // subdivision, location, its members with their roles and people, and its areas,
            // mapped to full ChecklistDTO objects with no sorting applied.
            try
            {
                var checklist = await _ctx.Checklists.AsNoTracking()
                    .Include(x => x.Department)
                    .Include(x => x.PayingOffice)
                    .Include(x => x.Responsible)
                    .Include(x => x.Subdivision)
                    .Include(x => x.Location)
                    .Include(x => x.ChecklistsMembers).ThenInclude(x => x.MemberRole)
                    .Include(x => x.ChecklistsMembers).ThenInclude(x => x.Person)
                    .Include(x => x.ChecklistsAreas).ThenInclude(x => x.Area)
                    .ToListAsync();
                var checkLlist_backend = checklist;
                var checklistApi = _mapper.Map < List<ChecklistDTO>>(checkLlist_backend);
                return Ok(checklistApi);
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        // GET: api/Checklists/List
        [AuthorizeRoles(new[] { Roles.ChecklistsRead })]
        [HttpGet("List")]
        public async Task<ActionResult<IEnumerable<ChecklistListDTO>>> GetChecklistsList()
        {
            // Loads the same graph as GetChecklists but shapes it for a list view: areas inside
            // each checklist are ordered by their Sort value, checklists by No descending, and
            // each row is flagged by comparing its Version with the context's current data
            // version.
            try
            {
                var checklist = await _ctx.Checklists.AsNoTracking()
                    .Include(x => x.Department)
                    .Include(x => x.PayingOffice)
                    .Include(x => x.Responsible)
                    .Include(x => x.Subdivision)
                    .Include(x => x.Location)
                    .Include(x => x.ChecklistsMembers).ThenInclude(x => x.MemberRole)
                    .Include(x => x.ChecklistsMembers).ThenInclude(x => x.Person)
                    .Include(x => x.ChecklistsAreas).ThenInclude(x => x.Area)
                    .ToListAsync();
                var checkLlist_backend = checklist;
                // The collection is replaced by a sorted copy on the loaded objects only; nothing
                // is saved, so the order exists just for the mapped output.
                checkLlist_backend.ForEach(x => { x.ChecklistsAreas = [.. x.ChecklistsAreas.OrderBy(y => y.Area.Sort)]; });
                checkLlist_backend = checkLlist_backend.OrderByDescending(x => x.No).ToList();

                var currentDataVersion = _ctx.DataVersion;
                var checklistApi = _mapper.Map<List<ChecklistListDTO>>(checkLlist_backend);
                // Example: with DataVersion 3, a checklist stored with version 2 gets
                // IsCurrentVersion false and one stored with version 3 gets true.
                checklistApi.ForEach(x=> { x.IsCurrentVersion = x.Version == currentDataVersion; });
                return Ok(checklistApi);
            }
            catch (Exception)
            {
                throw;
            }
        }

        // GET: api/Checklists/Scopes
        [AuthorizeRoles(new[] { Roles.ChecklistsRead })]
        [HttpGet("Scopes")]
        public async Task<ActionResult<List<AreaScope>>> GetScopes()
        {
            // Returns all area scopes ordered by Sort; these are the ids that ChecklistDTO.Scope
            // holds and that SetTesteeScope resolves.
            try
            {
                var scopes = await _ctx.AreaScopes.AsNoTracking()
                    .OrderBy(x => x.Sort)
                    .ToListAsync();
                return Ok(scopes);
            }
            catch (Exception)
            {
                throw;
            }
        }

        // GET: api/Checklists/5
        [AuthorizeRoles(new[] { Roles.ChecklistsRead })]
        [HttpGet("{id}")]
        public async Task<ActionResult<ChecklistDTO>> GetChecklist(int id)
        {
            // Loads one checklist for the detail view, including the areas configured on its
            // paying office and on its location. It then sorts the checklist's areas by Sort, sets
            // IsCurrentVersion and fills TesteeScope from the checklist's scope before returning
            // it.
            try
            {
                var cl_backend = await _ctx.Checklists.AsNoTracking()
                    .Include(x => x.Department)
                    .Include(x => x.PayingOffice).ThenInclude(x => x.IncludedAreas).ThenInclude(x => x.Area)
                    .Include(x => x.Location).ThenInclude(x => x.IncludedAreas).ThenInclude(x => x.Area)
                    .Include(x => x.Subdivision)
                    .Include(x => x.Responsible)
                    .Include(x => x.ChecklistsMembers).ThenInclude(x => x.MemberRole)
                    .Include(x => x.ChecklistsMembers).ThenInclude(x => x.Person)
                    .Include(x => x.ChecklistsAreas).ThenInclude(x=>x.Area)
                    .FirstOrDefaultAsync(x => x.Id == id);
                if (cl_backend is null)
                {
                    Log.Warning("Checklist item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }
                cl_backend.ChecklistsAreas = [.. cl_backend.ChecklistsAreas.OrderBy(y => y.Area.Sort)];
                var cl = _mapper.Map<ChecklistDTO>(cl_backend);
                cl.IsCurrentVersion = cl.Version == _ctx.DataVersion;
                // The boolean result is not used here; when the scope id is unknown the DTO keeps
                // whatever TesteeScope the mapping produced.
                await SetTesteeScope(cl);
                return Ok(cl);
            }
            catch (Exception)
            {
                throw;
            }
        }

        // POST: api/Checklists
        [AuthorizeRoles(new[] { Roles.ChecklistsWrite })]
        [HttpPost]
        public async Task<ActionResult<Checklist>> PostChecklist(ChecklistDTO checklistDTO)
        {
            // The transaction wraps the insert, checkpoint generation and recount, so all three
            // are kept or all undone together.
            using var ta = _ctx.Database.BeginTransaction();
            try
            {
                // A non-zero Id means the client sent an existing record; creation accepts only
                // new ones.
                if (checklistDTO.Id != 0)
                {
                    Log.Error("Create called with an existing checklist: id={Id}", checklistDTO.Id);
                    return BadRequest();
                }
                // When the context carries a department, the caller may only create checklists for
                // that same department; a context without a department skips the check.
                if (_ctx.DepartmentId.HasValue && _ctx.DepartmentId != checklistDTO.DepartmentId)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} inserting data for dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, checklistDTO.DepartmentId);
                    return Forbid();
                }


                // Number, version and state are assigned on the server, overwriting whatever the
                // client sent; the number comes from the Checklists sequence through GetNextSeqNo.
                checklistDTO.No = await _ctx.GetNextSeqNo(SequenceType.Checklists);
                checklistDTO.Version = _ctx.DataVersion;
                checklistDTO.State = ChecklistState.Working;
                // Runs before validation so the DTO already carries the TesteeScope derived from
                // its scope; an unknown scope id ends with 400.
                var hasTesteeScope = await SetTesteeScope(checklistDTO);
                if (!hasTesteeScope)
                {
                    Log.Error("Validation failed for checklist item: {validationErrMsg}", $"unknown scope: {checklistDTO.Scope}");
                    return BadRequest();
                }
                //Validate checklistDTO
                if (!ValidationHelper.TryValidate(new ChecklistDTOValidator(), checklistDTO, out List<ValidationFailure> failures))
                {
                    Log.Error("Validation failed for checklist item: {validationErrMsg}", failures);
                    return BadRequest();
                }
                var checklist = _mapper.Map<Checklist>(checklistDTO);
                _ctx.Checklists.Add(checklist);
                // Saved before GenerateCheckpoints because the raw SQL there reads the checklist's
                // generated Id and its ChecklistsAreas rows from the database.
                await _ctx.SaveChangesAsync();
                await GenerateCheckpoints(checklist.Id);
                // The recount comes after generation so CntAll reflects the checkpoints that were
                // just created.
                await RecalcChecklistSums(checklist.Id);
                ta.Commit();
                return NoContent();
            }
            catch (Exception)
            {
                ta.Rollback();
                throw;
            }

        }

        // PUT: api/Checklists/5
        [AuthorizeRoles(new[] { Roles.ChecklistsWrite })]
        [HttpPut("{id}")]
        public async Task<IActionResult> PutChecklist(int id, ChecklistDTO checklistDTO)
        {
            // Updates a working checklist's header, areas and members, then regenerates
            // checkpoints for the new set of areas and recounts, all in one transaction.
            using var ta = _ctx.Database.BeginTransaction();
            try
            {
                if (id != checklistDTO.Id)
                {
                    Log.Error("Validation failed for checklist: {validationErrMsg}", $"ids dont match: {id} / {checklistDTO.Id}");
                    return BadRequest();
                }
                // The department is checked twice, here against the submitted data and below
                // against the stored checklist. A caller with a department therefore can neither
                // move a checklist into another department nor edit one that belongs to another
                // department.
                if (_ctx.DepartmentId.HasValue && _ctx.DepartmentId != checklistDTO.DepartmentId)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} updating data with dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, checklistDTO.DepartmentId);
                    return Forbid();
                }

                var hasTesteeScope = await SetTesteeScope(checklistDTO);
                if (!hasTesteeScope)
                {
                    Log.Error("Validation failed for checklist: {validationErrMsg}", $"unknown scope: {checklistDTO.Scope}");
                    return BadRequest();
                }
                //Validate checklistDTO
                if (!ValidationHelper.TryValidate(new ChecklistDTOValidator(), checklistDTO, out List<ValidationFailure> failures))
                {
                    Log.Error("Validation failed for checklist: {validationErrMsg}", failures);
                    return BadRequest();
                }

                // Find returns the tracked entity, which the mapping below overwrites in place.
                var checklist = _ctx.Checklists.Find(checklistDTO.Id);

                if (checklist == null)

                {
                    Log.Warning("Checklist item not found, might have been deleted: {Id}", checklistDTO.Id);

                    return NotFound();

                }

                if (_ctx.DepartmentId.HasValue && _ctx.DepartmentId != checklist.DepartmentId)

                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} updating data from dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, checklistDTO.DepartmentId);

                    return Forbid();

                }

                // Only a checklist in state Working can be edited; any other state returns 400.
                if (checklist.State != ChecklistState.Working)

                {
                    Log.Error("Validation failed for checklist: {validationErrMsg}", "trying to update an already closed checklist");

                    return BadRequest();

                }

                    

                // Number, state and version are copied from the stored record so the mapping below
                // keeps them unchanged, whatever the client sent.
                checklistDTO.No = checklist.No;

                checklistDTO.State = checklist.State;

                checklistDTO.Version = checklist.Version;

                // Maps onto the existing tracked instance instead of creating a new one, so EF
                // Core records the header changes as modifications of that row.
                _mapper.Map<ChecklistDTO, Checklist>(checklistDTO, checklist);

                // The area and member rows taken from the DTO get this checklist's id as their
                // foreign key before they are reinserted.
                foreach (var area in checklist.ChecklistsAreas)

                {

                    area.ChecklistId = checklist.Id;

                }

                foreach (var member in checklist.ChecklistsMembers)

                {

                    member.ChecklistId = checklist.Id;

                }

                // smaž všechny oblasti a všechny osoby účastnící se inspekce

                await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                    DELETE FROM ChecklistsAreas WHERE ChecklistId={checklist.Id}; 
                ");

                await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                    DELETE FROM ChecklistsMembers WHERE ChecklistId={checklist.Id}; 
                ");

                // a vlož znova

                foreach (var area in checklist.ChecklistsAreas)

                {

                    // After the SQL deletes, every submitted area and member is marked Added, so
                    // SaveChanges inserts the full submitted set and anything the DTO omits
                    // disappears. Example: stored areas {1,2,3} and submitted {2,4} leave rows for
                    // areas 2 and 4.
                    _ctx.Entry(area).State = EntityState.Added;

                }

                foreach (var member in checklist.ChecklistsMembers)

                {

                    _ctx.Entry(member).State = EntityState.Added;

                }

                //Save all changes
                await _ctx.SaveChangesAsync();
                // GenerateCheckpoints then drops the checkpoints of removed areas (1 and 3 in that
                // example) and creates them for added ones (4), while checkpoints of kept areas
                // keep their answers.
                await GenerateCheckpoints(checklist.Id);
                await RecalcChecklistSums(checklist.Id);
                ta.Commit();
                return NoContent();

            }
            catch (Exception)
            {
                ta.Rollback();
                throw;
            }
        }

        // DELETE: api/Checklists/5
        [AuthorizeRoles(new[] { Roles.ChecklistsWrite })]
        [HttpDelete("{id}")]
        public async Task<IActionResult> DeleteChecklist(int id)
        {
            // Deletes a checklist unless it is Closed. Glossary rows of its checkpoints are
            // removed first by SQL, and then the checklist itself is removed through the context.
            using var ta = _ctx.Database.BeginTransaction();
            try
            {
                var checklist = await _ctx.Checklists.FindAsync(id);
                if (checklist is null)
                {
                    Log.Warning("Checklist item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }
                if (_ctx.DepartmentId.HasValue && _ctx.DepartmentId != checklist.DepartmentId)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} deleting data with dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, checklist.DepartmentId);
                    return Forbid();
                }
                // Only state Closed blocks deletion; a checklist in any other state may be
                // deleted.
                if(checklist.State == ChecklistState.Closed)
                {
                    Log.Error("Denied: Deleting an already closed checklist with id {checklistId}", checklist.Id);
                    return Forbid();
                }

                // remove dependencies
                await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                    DELETE FROM Glossary WHERE CheckpointId IN (SELECT cp.Id FROM Checkpoints cp WHERE cp.ChecklistId = {checklist.Id});
                ");
                _ctx.Checklists.Remove(checklist);
                await _ctx.SaveChangesAsync();
                ta.Commit();
                return NoContent();
            }
            catch (Exception)
            {
                ta.Rollback();
                throw;
            }
        }

        // PUT: api/Checklists/5/Close
        [AuthorizeRoles(new[] { Roles.ChecklistsWrite })]
        [HttpPut("{id}/Close")]
        public async Task<ActionResult<int>> CloseChecklist(int id)
        {
            // Closes a working checklist. It stamps the checklist Closed with the current local
            // time, records this check on the tested subject named by its scope, saves, and then
            // creates defects from failed answers; the response body is the number of new defects.
            using var ta = _ctx.Database.BeginTransaction();
            try
            {
                var checklist = await _ctx.Checklists.FindAsync(id);
                if (checklist is null)
                {
                    Log.Warning("Checklist item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }
                if (_ctx.DepartmentId.HasValue && _ctx.DepartmentId != checklist.DepartmentId)
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} updating data with dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, checklist.DepartmentId);
                    return Forbid();
                }
                // Any state other than Working, not only Closed, makes this return 400.
                if (checklist.State != ChecklistState.Working)
                {
                    Log.Error("Validation failed for checklist: {validationErrMsg}", "trying to close an already closed checklist");
                    return BadRequest();
                }
                // nastavit checklist stav na closed a datum uzavření na now
                var finishedDate = DateTime.Now;
                checklist.State = ChecklistState.Closed;
                checklist.FinishedDate = finishedDate;

                // zjistit dle scope pro jaký subjekt provádí kontrolu a nastavit u subjektu posledni kontrolu (datum, checklist id)
                var scope = await _ctx.AreaScopes.AsNoTracking().FirstAsync(x => x.Id == checklist.Scope);
                // A scope without derived areas leaves testeeScope null, so the switch below
                // matches no case and no subject gets a last-check stamp.
                TesteeScope? testeeScope = !scope.HasDerivedAreas ? null : scope.TesteeScope;
                switch (testeeScope)
                {
                    //kontrola provoz. jednotky
                    case TesteeScope.payingoffice:
                        // For a paying office, both the office and its location are stamped; if
                        // either lookup returns null, neither is updated.
                        var payingOffice = await _ctx.PayingOffices.FindAsync(checklist.PayingOfficeId);
                        var payingOfficeLocation = await _ctx.Locations.FindAsync(payingOffice?.LocationId);
                        if (payingOffice != null && payingOfficeLocation != null)
                        {
                            payingOffice.LastCheck = finishedDate;
                            payingOffice.LastChecklistId = checklist.Id;

                            payingOfficeLocation.PayingOfficeLastCheck = finishedDate;
                            payingOfficeLocation.PayingOfficeLastChecklistId = checklist.Id;
                        }
                        break;
                    //kontrola místo
                    case TesteeScope.building:
                        var location = await _ctx.Locations.FindAsync(checklist.LocationId);
                        if (location != null)
                        {
                            location.LastCheck = finishedDate;
                            location.LastChecklistId = checklist.Id;
                        }
                        break;
                    case TesteeScope.organisation:
                        // The organisation case always stamps the Company row with key 1.
                        var company = await _ctx.Company.FindAsync(1);
                        if (company != null)
                        {
                            company.LastCheck = finishedDate;
                            company.LastChecklistId = checklist.Id;
                        }
                        break;
                }
                
                // Writes the state, finish date and subject stamps before the defect SQL runs, so
                // all of them commit together with the new defects or roll back with them.
                await _ctx.SaveChangesAsync();

                //generovat závady podle zodpovědí
                var cntNewDefetcs = await GenerateDefects(checklist.Id);
                ta.Commit();
                return Ok(cntNewDefetcs);
            }
            catch (Exception)
            {
                ta.Rollback();
                throw;
            }
        }

        // Loads a checklist with its areas and checkpoints, each checkpoint with its sub-area and
        // attached file entries. The glossary rows come from one separate SQL query and are
        // attached afterwards instead of through an include.
        [AuthorizeRoles(new[] { Roles.ChecklistsRead })]
        [HttpGet("Checkpoints/{id}")]
        public async Task<ActionResult<ChecklistDTO>> GetCheckpoints(int id)
        {
            try
            {
                var cl = await _ctx.Checklists.AsNoTracking()
                    .Include(x => x.ChecklistsAreas).ThenInclude(x => x.Area)
                    .Include(x => x.Checkpoints).ThenInclude(x => x.SubArea)
                    .Include(x => x.Checkpoints).ThenInclude(x => x.CheckpointsFileEntries).ThenInclude(x => x.FileEntry)
                    .FirstOrDefaultAsync(x => x.Id == id);

                if (cl is null)
                {
                    Log.Warning("Checklist item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }

                //načtení vysvětlení pojmů ze skladu
                var glossary = _ctx.Glossary.FromSqlInterpolated($@"
                        SELECT g.*
                        FROM   Glossary g
                        INNER  JOIN Checkpoints cp ON g.CheckpointId = cp.Id
                        WHERE  cp.ChecklistId = {id}
                        ORDER  BY g.QuestionId
                ").AsNoTracking().ToLookup(x => x.CheckpointId);

                cl.ChecklistsAreas = [.. cl.ChecklistsAreas.OrderBy(y => y.Area.Sort)];
                cl.Checkpoints = [.. cl.Checkpoints.OrderBy(y => y.No)];
                foreach (var checkpoint in cl.Checkpoints)
                {
                    // The lookup groups glossary rows by checkpoint id; a checkpoint without rows
                    // gets an empty list, because indexing a lookup with a missing key yields an
                    // empty sequence.
                    checkpoint.Glossary = [.. glossary[checkpoint.Id]];
                }
                var api_cl = _mapper.Map<ChecklistDTO>(cl);

                api_cl.IsCurrentVersion = api_cl.Version == _ctx.DataVersion;
                api_cl.Checkpoints.ForEach(checkpoint => {
                    // A checkpoint is locked when its SubAreaId is itself one of the checklist's
                    // areas. Example: with areas {5, 12}, a checkpoint with SubAreaId 12 is
                    // locked, while one with SubAreaId 7 or null is not.
                    checkpoint.Locked = checkpoint.SubAreaId != null && cl.ChecklistsAreas.Any(area => area.AreaId == checkpoint.SubAreaId);
                });

                return Ok(api_cl);
            }
            catch (Exception)
            {
                throw;
            }
        }

        // Builds a preview of a sub-area for a checklist: an area DTO with zero answer counts plus
        // one new checkpoint per question of that area, produced by GetNewCheckpointsForArea.
        // Nothing is written to the database.
        [AuthorizeRoles(new[] { Roles.ChecklistsRead })]
        [HttpGet("Checkpoints/ForSubArea")]
        public async Task<ActionResult<ChecklistSubAreaDTO>> Get(int checklistId, int subAreaId)
        {
            try
            {
                // Both lookups run before either null check, so the sub-area query runs even when
                // the checklist does not exist.
                var cl = await _ctx.Checklists.FindAsync(checklistId);
                var subArea = await _ctx.Areas.Where(x => x.Id == subAreaId).Include(x => x.AreasQuestions).FirstOrDefaultAsync();

                if (cl is null)
                {
                    Log.Warning("Checklist item not found, might have been deleted: {subAreaId}", checklistId);
                    return NotFound();
                }

                if (subArea is null)
                {
                    Log.Warning("SubArea item not found, might have been deleted: {subAreaId}", subAreaId);
                    return NotFound();
                }

                // CntAll counts the question links of the area, which matches the number of
                // preview checkpoints when every linked question exists, since the SQL yields one
                // row per link.
                var api = new ChecklistSubAreaDTO
                {
                    ChecklistAreasDTO = new ChecklistAreasDTO
                    {
                        ChecklistId = checklistId,

                        AreaId = subAreaId,
                        AreaNo = subArea.No,
                        AreaDescription = subArea.Description,
                        AreaSort = subArea.Sort,
                        AreaIsSubArea = subArea.IsSubArea,
                        AreaSubAreaNo = subArea.SubAreaNo,

                        CntAll = subArea.AreasQuestions.Count,
                        CntOk = 0,
                        CntFail = 0,
                        CntOmit = 0,
                    },
                    Checkpoints = await GetNewCheckpointsForArea(checklistId, subAreaId),
                };
                foreach (var checkpoint in api.Checkpoints)
                {
                    // Each preview checkpoint gets the loaded sub-area as its Area and, when it
                    // has a SubAreaId, that area loaded by a separate Find per checkpoint.
                    checkpoint.Area = subArea;
                    if (checkpoint.SubAreaId != null)
                        checkpoint.SubArea = _ctx.Areas.Find(checkpoint.SubAreaId);
                }

                return Ok(api);
            }
            catch (Exception)
            {
                throw;
            }
        }
        // PUT: api/Checklists/Checkpoints/1
        [AuthorizeRoles(new[] { Roles.ChecklistsWrite })]
        [HttpPut("Checkpoints/{id}")]
        public async Task<IActionResult> PutCheckpoints(int id, ChecklistDTO checklist)
        {
            // Saves the answers, notes and attachments of a working checklist's checkpoints in one
            // transaction. It checks that submitted ids belong to this checklist, links new areas,
            // inserts or updates checkpoints and stores new files. It then recounts and finally
            // drops the links to files the client no longer sent.
            using var ta = _ctx.Database.BeginTransaction();
            try
            {
                if (id != checklist.Id)
                {
                    Log.Error("Validation failed for checklist: {validationErrMsg}", $"ids dont match: {id} / {checklist.Id}");
                    return BadRequest();
                }

                var checklistApi = await _ctx.Checklists
                    .Include(x => x.ChecklistsAreas).FirstOrDefaultAsync(x => x.Id == id);

                if(checklistApi == null)
                {
                    Log.Warning("Checklist item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }

                // Both the submitted and the stored department must equal the context's department
                // when the context has one.
                if (_ctx.DepartmentId.HasValue && (_ctx.DepartmentId != checklist.DepartmentId || _ctx.DepartmentId != checklistApi.DepartmentId))
                {
                    Log.Error("Denied: User {user} with dept id {userDepartment} updating data with dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, checklist.DepartmentId);
                    return Forbid();
                }

                if (checklistApi.State != ChecklistState.Working)
                {
                    Log.Error("Validation failed for checklist: {validationErrMsg}", "trying to update an already closed checklist");
                    return BadRequest();
                }

                var checkpointIds = await _ctx.Checkpoints
                .Where(x => x.ChecklistId == id)
                .Select(x => x.Id)
                .ToListAsync();

                var checkpointIdSet = checkpointIds.ToHashSet();

                // Checkpoint ids above zero must already belong to this checklist, while ids of
                // zero or below count as new. Example: with stored ids {10,11}, a submitted
                // checkpoint with Id 15 returns 400.
                if (checklist.Checkpoints.Any(x => x.Id > 0 && !checkpointIdSet.Contains(x.Id)))
                {
                    Log.Error("Validation failed for checklist: {validationErrMsg}", $"checkpoints not belonging to checklist {id}");
                    return BadRequest();
                }

                var linkedFileEntries = (await _ctx.CheckpointsFileEntries
                        .Where(x => x.Checkpoint.ChecklistId == id)
                        .Select(x => new { x.CheckpointId, x.FileEntryId })
                        .ToListAsync())
                    .Select(x => (x.CheckpointId, x.FileEntryId))
                    .ToHashSet();

                // Each existing file entry must be submitted under the same checkpoint it is
                // linked to, checked as (checkpoint id, file entry id) pairs. Example: with only
                // the pair (10, 30) stored, submitting file 30 under checkpoint 11 returns 400.
                if (checklist.Checkpoints.Any(cp => cp.CheckpointsFileEntries.Any(x => x.FileEntryId > 0 && !linkedFileEntries.Contains((cp.Id, x.FileEntryId)))))
                {
                    Log.Error("Validation failed for checklist: {validationErrMsg}", $"file entries not belonging to checklist {id}");
                    return BadRequest();
                }

                // Areas on the DTO that the checklist does not have yet get a new ChecklistsAreas
                // link; existing links are left as they are.
                foreach (var item in checklist.Areas)
                {
                    if (!checklistApi.ChecklistsAreas.Any(x => x.AreaId == item.AreaId))
                        _ctx.Entry(new ChecklistsAreas { AreaId = item.AreaId, ChecklistId = checklist.Id }).State = EntityState.Added;
                }

                foreach (var cp in checklist.Checkpoints)
                {
                    // The checklist id was already matched against the route, so any ChecklistId
                    // the client put on a checkpoint is overwritten with it.
                    cp.ChecklistId = checklist.Id;

                    // Existing checkpoints are attached as Modified, so all their columns are
                    // written from the submitted values; new ones are inserted together with their
                    // glossary entries.
                    if (cp.Id > 0)
                    {
                        _ctx.Entry(cp).State = EntityState.Modified;
                    }
                    else
                    {
                        _ctx.Entry(cp).State = EntityState.Added;
                        foreach (var item in cp.Glossary)
                        {
                            _ctx.Entry(item).State = EntityState.Added;
                        }
                    }

                    foreach (var item in cp.CheckpointsFileEntries)
                    {
                        // For an already linked file only the description is copied from the
                        // submitted entry; its stored locations and counter stay as they are.
                        if (item.FileEntryId > 0)
                        {
                            var linkedEntry = await _ctx.FileEntries.FindAsync(item.FileEntryId);
                            linkedEntry!.Description = item.FileEntry.Description;
                        }
                        else
                        {
                            item.Checkpoint = cp;
                            // MoveFileFromIncoming receives the folder name, checklist id, current
                            // location and whether the entry is an image, and returns the main and
                            // first variant locations. The second variant is cleared and the usage
                            // counter starts at 1 for this one link.
                            var fileEntryWithNewLocations = item.FileEntry;
                            (fileEntryWithNewLocations.StorageLocation, fileEntryWithNewLocations.Variant1StorageLocation) = _fileService.MoveFileFromIncoming("Checklists", checklist.Id, item.FileEntry.StorageLocation, item.FileEntry.IsImage());
                            item.FileEntry.Variant2StorageLocation = null;
                            item.FileEntry.UsageCounter = 1;

                            _ctx.Entry(item).State = EntityState.Added;
                            _ctx.Entry(item.FileEntry).State = EntityState.Added;
                        }
                    }
                }

                //Save all changes
                await _ctx.SaveChangesAsync();
                // The recount runs after the save so the Checkpoints table it reads already holds
                // the new responses.
                await RecalcChecklistSums(checklist.Id);

                // Collects the file entry ids the client still sends. After the save above, newly
                // added links carry their generated ids, so new files are in this set too. Any
                // stored link whose id is missing from it is removed below.
                var deletedFileEntryIdSet = new SortedSet<int>();

                foreach (var cp in checklist.Checkpoints)
                {
                    foreach (var fe in cp.CheckpointsFileEntries)
                    {
                        deletedFileEntryIdSet.Add(fe.FileEntryId);
                    }
                }

                foreach (var cp in await _ctx.Checkpoints
                    .Include(x => x.CheckpointsFileEntries).ThenInclude(x => x.FileEntry)
                    .Where(x => x.ChecklistId == checklist.Id)
                    .ToListAsync())
                {
                    foreach (var cfe in cp.CheckpointsFileEntries)
                    {
                        if (!deletedFileEntryIdSet.Contains(cfe.FileEntryId))
                        {
                            // A file entry used by this link alone (counter 1 or less) is deleted
                            // and queued for removal from disk; otherwise only its counter drops,
                            // for example from 2 to 1. In both cases the link itself is deleted.
                            if (cfe.FileEntry.UsageCounter <= 1)
                            {
                                _fileEntriesToDeleteAfterCommit.Add(cfe.FileEntry);
                                _ctx.Entry(cfe.FileEntry).State = EntityState.Deleted;
                            }
                            else
                            {
                                cfe.FileEntry.UsageCounter--;
                                _ctx.Entry(cfe.FileEntry).State = EntityState.Modified;
                            }
                            _ctx.Entry(cfe).State = EntityState.Deleted;
                        }
                    }
                }

                await _ctx.SaveChangesAsync();
                ta.Commit();
                // Files are removed from disk only after the commit succeeds, so a rollback leaves
                // every stored file in place.
                foreach (var fileEntry in _fileEntriesToDeleteAfterCommit) _fileService.Delete(fileEntry);
                return NoContent();
            }
            catch (Exception)
            {
                ta.Rollback();
                throw;
            }
        }

        // Resolves the DTO's Scope id to an area scope and copies its TesteeScope into the DTO. It
        // returns false, leaving the DTO unchanged, when no scope has that id.
        private async Task<bool> SetTesteeScope(ChecklistDTO checklistDTO)
        {
            var scope = await _ctx.AreaScopes.FindAsync(checklistDTO.Scope);
            if (scope is null)
                return false;
            checklistDTO.TesteeScope = scope.TesteeScope;
            return true;
        }

        // Brings the checklist's checkpoints in line with its current ChecklistsAreas rows, and
        // running it twice adds nothing the second time. It removes checkpoints whose area is no
        // longer selected, together with their glossary rows. It inserts one checkpoint per
        // question of each selected area unless a checkpoint with the same area and No exists. It
        // then copies each question's glossary words to its checkpoint. Example: areas {1,2}
        // becoming {2,4} drops area 1's checkpoints, keeps area 2's with their answers and adds
        // area 4's.
        private async Task GenerateCheckpoints(int checklistId)
        {
            // smaž checkpointy, které jsou navázány na neplatnou oblast
            await _ctx.Database.ExecuteSqlInterpolatedAsync($@"    DELETE 
    FROM   Glossary
    WHERE  CheckpointId IN (SELECT cp.Id
                            FROM   Checkpoints cp
                            WHERE  cp.ChecklistId = {checklistId}
                            AND    NOT EXISTS (SELECT *
                                               FROM   ChecklistsAreas ca
                                               WHERE  ca.ChecklistId = {checklistId} AND ca.AreaId = cp.AreaId))");
            // Runs after the glossary delete, whose subquery needs these checkpoints to still
            // exist to find their ids.
            await _ctx.Database.ExecuteSqlInterpolatedAsync($@"    DELETE 
    FROM   Checkpoints
    WHERE  ChecklistId = {checklistId}
    AND    NOT EXISTS (SELECT *
                       FROM   ChecklistsAreas ca
                       WHERE  ca.ChecklistId = {checklistId} AND ca.AreaId = Checkpoints.AreaId)");

            // vlož nové checkpointy
            await _ctx.Database.ExecuteSqlInterpolatedAsync($@"       INSERT INTO Checkpoints
           (No, Description, Mainarea, Text, Hint, Hazard, Action, Legal, Legal2, Omissible, AreaId, SubAreaId, ChecklistId, QuestionId)
       SELECT No, Description, Mainarea, Text, Hint, Hazard, Action, Legal, Legal2, Omissible, t2.AreaId, SubAreaId, ChecklistId, t1.Id
       FROM   Questions AS t1
       INNER  JOIN AreasQuestions AS t2 ON  t1.Id = t2.QuestionId
       INNER  JOIN ChecklistsAreas AS t3 ON  t2.AreaId = t3.AreaId
       WHERE  t3.ChecklistId = {checklistId}
       AND    NOT EXISTS (SELECT * 
                           FROM   Checkpoints AS t4
                           WHERE  t4.ChecklistId = t3.ChecklistId
                           AND    t4.AreaId = t2.AreaId
                           AND    t4.No = t1.No) ");

            // Matching is by checkpoint id and word, so a checkpoint whose question has the words
            // A and B but which already holds A receives only B.
            await _ctx.Database.ExecuteSqlInterpolatedAsync($@"       INSERT INTO  Glossary
           (Word, Description, CheckpointId)
       SELECT g.word, g.description, cp.id
       FROM   Checkpoints cp
       INNER  JOIN questions q ON cp.QuestionId = q.Id
       INNER  JOIN glossary g ON q.id = g.QuestionId
       WHERE  checklistid = {checklistId}
       AND    NOT EXISTS (SELECT '*' FROM Glossary g2 WHERE cp.id = g2.CheckpointId and g.Word = g2.Word)");
        }
        // Produces one checkpoint for each question linked to the area, shaped by SQL as unsaved
        // rows with Id 0, the given checklist id, and null notes, response and last edit. Glossary
        // entries are copied from the questions as new objects whose CheckpointId is 0, ready to
        // be inserted along with their checkpoint.
        private async Task<List<Checkpoint>> GetNewCheckpointsForArea(int checklistId, int areaId)
        {
            var checkpoints = await _ctx.Checkpoints
                .FromSqlInterpolated($@"    SELECT 0 Id, No, Description, Mainarea, Text, Hint, Hazard, Action, Legal, Legal2, Omissible, t2.AreaId, {checklistId} ChecklistId, null Notes, null Response, null LastEdit, t1.Id QuestionId, t1.SubAreaId
    FROM   Questions AS t1
    INNER  JOIN AreasQuestions AS t2 ON  t1.Id = t2.QuestionId
    WHERE  t2.AreaId = {areaId}")
                .AsNoTracking()
                .ToListAsync();
            // An area without questions returns the empty list without querying the glossary.
            if (checkpoints.Count == 0)
            {
                return checkpoints;
            }

            var questionIds = checkpoints.Select(cp => cp.QuestionId).ToList();

            var glossary = await _ctx.Glossary.AsNoTracking()
                .Where(g => questionIds.Contains(g.QuestionId))
                .OrderBy(g => g.QuestionId)
                .ToListAsync();


            var glossaryLookup = glossary.ToLookup(x=>x.QuestionId);
            foreach (var checkpoint in checkpoints)
            {
                checkpoint.Glossary = glossaryLookup[checkpoint.QuestionId].Select(x => new GlossaryEntry
                {
                    Word = x.Word,
                    Description = x.Description,
                    CheckpointId = checkpoint.Id
                }).ToList();
            }

            return checkpoints;
        }

        // Recomputes answer counts with SQL, first for each area of the checklist and then for the
        // checklist as a whole. Example: an area with five checkpoints answered Ok, Ok, Fail, Omit
        // and one left unanswered gets CntAll 5, CntOk 2, CntFail 1 and CntOmit 1. The isnull call
        // turns the empty sum of an area without checkpoints into 0.
        private async Task RecalcChecklistSums(int checklistId)
        {
            // rekalkulace souctu zodpovězených otázek a odpovědí pro jednotlivé oblasti
            await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
   UPDATE ChecklistsAreas
   SET    CntAll = (SELECT count(*) FROM Checkpoints cp WHERE cp.ChecklistId = ChecklistsAreas.ChecklistId AND cp.AreaId = ChecklistsAreas.AreaId),
          CntOk = (SELECT isnull(sum(iif(cp.Response={ResponseType.Ok.ToString()},1,0)),0) FROM Checkpoints cp WHERE cp.ChecklistId = ChecklistsAreas.ChecklistId AND cp.AreaId = ChecklistsAreas.AreaId),
          CntFail = (SELECT isnull(sum(iif(cp.Response={ResponseType.Fail.ToString()},1,0)),0) FROM Checkpoints cp WHERE cp.ChecklistId = ChecklistsAreas.ChecklistId AND cp.AreaId = ChecklistsAreas.AreaId),
          CntOmit = (SELECT isnull(sum(iif(cp.Response={ResponseType.Omit.ToString()},1,0)),0) FROM Checkpoints cp WHERE cp.ChecklistId = ChecklistsAreas.ChecklistId AND cp.AreaId = ChecklistsAreas.AreaId)
   WHERE ChecklistId = {checklistId}");
            // Besides the totals, CntAllAreas counts the selected areas and CntWorkAreas counts
            // the distinct areas with at least one answered checkpoint; with areas {1,2,3} and
            // answers only in area 2, these are 3 and 1.
            await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
   UPDATE Checklists
   SET    CntAll = (SELECT count(*) FROM Checkpoints cp WHERE cp.ChecklistId = Checklists.Id),
          CntOk = (SELECT isnull(sum(iif(cp.Response={ResponseType.Ok.ToString()},1,0)),0) FROM Checkpoints cp WHERE cp.ChecklistId = Checklists.Id),
          CntFail = (SELECT isnull(sum(iif(cp.Response={ResponseType.Fail.ToString()},1,0)),0) FROM Checkpoints cp WHERE cp.ChecklistId = Checklists.Id),
          CntOmit = (SELECT isnull(sum(iif(cp.Response={ResponseType.Omit.ToString()},1,0)),0) FROM Checkpoints cp WHERE cp.ChecklistId = Checklists.Id),
          CntAllAreas = (SELECT count(*) FROM ChecklistsAreas ca WHERE ca.ChecklistId = Checklists.Id),
          CntWorkAreas = (SELECT count(DISTINCT cp.AreaId)
                          FROM   Checkpoints cp
                          WHERE  cp.ChecklistId = Checklists.Id
                          AND    cp.Response IS NOT NULL)
   WHERE  Id = {checklistId}");
        }

        // Creates one defect for each checkpoint of the checklist answered Fail that has no defect
        // yet. Numbers come from seqDefects in checkpoint No order, and the department, scope,
        // testee and location fields are copied from the checklist. The statements after that link
        // each defect of these checkpoints to the checkpoint's file entries and add one to the
        // counter of each file entry involved.
        private async Task<int> GenerateDefects(int checklistId)
        {
            // vlož nově závady (pro zodpovězené otázky zaškrtnuté jako non-compliantní a které u sebe ještě nemají vazbu na závadu)
            // nová závada dědi nastavení jako checklist, který ji založil
            // čísluje se podle typu checklistu
         var cntNewDefetcs = await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
   INSERT INTO Defects
       (No, State, DepartmentId, CheckpointId, Scope, TesteeDescription, TesteeAddress, LocationId, PayingOfficeId)
   SELECT concat('MGL-' , NEXT VALUE FOR seqDefects OVER (ORDER BY T1.No)), {DefectState.New.ToString()}, T3.DepartmentId, T1.Id, T3.Scope, T3.TesteeDescription, T3.TesteeAddress, T3.LocationId, T3.PayingOfficeId
   FROM   Checkpoints AS T1
   INNER  JOIN Checklists AS T3 ON T1.ChecklistId = T3.Id
   WHERE  ChecklistId = {checklistId}
   AND    Response = {ResponseType.Fail.ToString()} 
   AND    NOT EXISTS (SELECT '*' FROM Defects AS T2 WHERE T2.CheckpointId = T1.Id)
   ORDER  BY T1.No");

            // přidat defektům přílohy
            await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
   INSERT INTO DefectsFileEntries
       (DefectId, FileEntryId)
   SELECT Defects.Id, CheckpointsFileEntries.FileEntryId
   FROM   Defects
   INNER  JOIN Checkpoints ON Defects.CheckpointId = Checkpoints.Id
   INNER  JOIN CheckpointsFileEntries ON CheckpointsFileEntries.CheckpointId = Checkpoints.Id
   WHERE  ChecklistId = {checklistId}");

            //zvýšit počítadla podle vložených záznamů
            await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
   UPDATE FileEntries
   SET    UsageCounter = UsageCounter + 1
   WHERE  Id IN (SELECT CheckpointsFileEntries.FileEntryId
                 FROM   Defects
                 INNER  JOIN Checkpoints ON Defects.CheckpointId = Checkpoints.Id
                 INNER  JOIN CheckpointsFileEntries ON CheckpointsFileEntries.CheckpointId = Checkpoints.Id
                 WHERE  Checkpoints.ChecklistId = {checklistId})");


            // The count returned is the row count of the defect insert alone; the link and counter
            // statements do not change it.
            return cntNewDefetcs;
        }
    }
}
