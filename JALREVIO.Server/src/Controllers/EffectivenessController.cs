/*
 * Lists, reads, creates, updates and deletes effectiveness items, each linked to a set of
 * measures, to file attachments and, once defined, to one resulting measure. Every write action
 * runs in a database transaction: it checks the request, saves the item, reconciles attachments
 * through UpsertAttachments and DeleteStaleAttachments, relinks measures with raw SQL in
 * UpdateMeasures and may insert a resulting measure. Files whose rows were deleted are queued in
 * an instance list and removed from storage only after the commit. The email for a new resulting
 * measure is also sent after the commit, so a mail failure never undoes saved data.
 */
using AutoMapper;
using JALREVIO.Client.Helpers;
using JALREVIO.Server.Data;
using JALREVIO.Server.Helpers;
using JALREVIO.Server.Services;
using JALREVIO.Server.Services.Emails;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using JALREVIO.Shared.Security;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace JALREVIO.Server.Controllers
{
    /// <summary>
    /// Either role opens the controller; each action then adds its own AuthorizeRoles naming a
    /// single role, read for the GETs and write for the rest.
    /// </summary>
    [AuthorizeRoles(new string[] { nameof(Role.EffectivenessRead), nameof(Role.EffectivenessWrite) })]
    [Route("api/[controller]")]
    [ApiController]
    public class EffectivenessController : ControllerBase
    {
        private readonly ApplicationDbContext _ctx;
        private readonly IMapper _mapper;
        private readonly IEmailer _emailer;
        private readonly FileService _fileService;
        // Filled only by DeleteStaleAttachments with FileEntry rows marked Deleted;
        // PutEffectiveness and DeleteEffectiveness delete these files after the commit, so a
        // rollback leaves every file on disk.
        private readonly List<FileEntry> _fileEntriesToDeleteAfterCommit = new();

        public EffectivenessController(IWebHostEnvironment env, ApplicationDbContext context, IMapper mapper, IConfiguration config, IEmailer emailer)
        {
            _ctx = context;
            _mapper = mapper;
            _emailer = emailer;
            // The file service is scoped to the context's tenant number and rooted under the
            // content root plus the DocumentsPath setting; the null-forgiving operator only
            // silences the compiler and the setting is not checked here.
            _fileService = new FileService(context.TenantNo, env.ContentRootPath, config.GetValue<string>("DocumentsPath")!);
        }

        [AuthorizeRoles(new string[] { nameof(Role.EffectivenessRead) })]
        [HttpGet]
        public async Task<ActionResult<IEnumerable<Effectiveness>>> GetEffectiveness()
        {
            try
            {

                // Loads every item with its measures and their people, the resulting measure with
                // its people, and the attachment links with their files; untracked because nothing
                // is saved.
                var effectiveness = await _ctx.Effectiveness
                                                .AsNoTracking()
                                                .Include(x => x.Measures!).ThenInclude(y => y.Responsible)
                                                .Include(x => x.Measures).ThenInclude(y => y.Executor)
                                                .Include(x => x.Responsible)
                                                .Include(x => x.ResultingMeasure!).ThenInclude(y => y.Responsible)
                                                .Include(x => x.ResultingMeasure!).ThenInclude(y => y.Executor)
                                                .Include(x => x.ResultingMeasure!).ThenInclude(y => y.CopyTo)
                                                .Include(x => x.EffectivenessFileEntries!).ThenInclude(y => y.FileEntry)
                                                .ToListAsync();

                // Sorting happens in memory after the load, highest sequence number first, so
                // items numbered 3, 12 and 11 come back as 12, 11, 3.
                effectiveness = effectiveness.OrderByDescending(x => x.No).ToList();

                var returnedItems = _mapper.Map<List<EffectivenessDTO>>(effectiveness);
                return Ok(returnedItems);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [AuthorizeRoles(new string[] { nameof(Role.EffectivenessRead) })]
        [HttpGet("{id}")]
        public async Task<ActionResult<EffectivenessDTO>> GetEffectivenessById(int id)
        {
            try
            {
                // Same object graph as the list action, filtered to one Id; a missing item gives
                // 404 rather than an empty body.
                var effectiveness = await _ctx.Effectiveness
                                                .AsNoTracking()
                                                .Where(x => x.Id == id)
                                                .Include(x => x.Measures!).ThenInclude(y => y.Responsible)
                                                .Include(x => x.Measures).ThenInclude(y => y.Executor)
                                                .Include(x => x.Responsible)
                                                .Include(x => x.ResultingMeasure!).ThenInclude(y => y.Responsible)
                                                .Include(x => x.ResultingMeasure!).ThenInclude(y => y.Executor)
                                                .Include(x => x.ResultingMeasure!).ThenInclude(y => y.CopyTo)
                                                .Include(x => x.EffectivenessFileEntries!).ThenInclude(y => y.FileEntry)
                                                .FirstOrDefaultAsync();

                if (effectiveness == null)
                {
                    Serilog.Log.Warning("Effectiveness item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }

                var returnedItem = _mapper.Map<EffectivenessDTO>(effectiveness);
                return Ok(returnedItem);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [AuthorizeRoles(new string[] { nameof(Role.EffectivenessWrite) })]
        [HttpPost]
        public async Task<ActionResult<Checklist>> PostEffectiveness(EffectivenessDTO effectivenessDTO)
        {
            // The transaction spans both saves, the measure SQL and the resulting measure insert,
            // so a later failure rolls back the new item too.
            using var transaction = _ctx.Database.BeginTransaction();

            try
            {
                Serilog.Log.Debug("In transaction, perform mandatory tests");

                // A nonzero Id means the client sent an already stored item to the create action.
                if (effectivenessDTO.Id != 0)
                {
                    Serilog.Log.Error("Create called with an existing effectiveness item: id={Id}", effectivenessDTO.Id);
                    return BadRequest();
                }

                // The sequence number is set before validation, so the validated DTO carries the
                // number that will be stored.
                effectivenessDTO.No = await _ctx.GetNextSeqNo(SequenceType.Effectiveness)!;

                if (!ValidationHelper.TryValidate(new EffectivenessDTOValidator(), effectivenessDTO, out var validationErrMsg))
                {
                    Serilog.Log.Error("Validation failed for effectiveness item: {validationErrMsg}", validationErrMsg);
                    return BadRequest();
                }

                // Only selected measure DTOs count; this is a deferred query, run again by
                // GetMeasureFileEntryIds and by UpdateMeasures, and Post does not test it for
                // emptiness itself.
                var measuresIds = effectivenessDTO.MeasureDTOs.Where(x => x.Selected).Select(x => x.Id);

                var effectiveness = _mapper.Map<Effectiveness>(effectivenessDTO);

                Serilog.Log.Debug("Inserting effectiveness item");

                _ctx.Effectiveness.Add(effectiveness);

                // Saving first gives the item its Id, which its attachments' folder and
                // UpdateMeasures need.
                await _ctx.SaveChangesAsync();

                // Attachments of the selected measures are the only existing files this item may
                // also reference.
                var measureFileEntryIds = await GetMeasureFileEntryIds(measuresIds);
                // A false result returns 400; the transaction is then disposed without a commit.
                if (!UpsertAttachments(effectivenessDTO, effectiveness, measureFileEntryIds))
                {
                    return BadRequest();
                }

                // This second save writes the attachment links and new FileEntry rows added by
                // UpsertAttachments.
                await _ctx.SaveChangesAsync();

                Serilog.Log.Debug("Inserted effectiveness item {id}, updating measures", effectiveness.Id);

                await UpdateMeasures(effectiveness.Id, measuresIds);

                Serilog.Log.Debug("Updated measures");

                Measure? resultingMeasure = null;
                // Post reads the state from the DTO; only a Defined item gets a resulting measure
                // on creation.
                if (effectivenessDTO.State == EffectivenessState.Defined)
                {
                    resultingMeasure = await InsertResultingMeasure(effectivenessDTO, effectiveness);
                }

                // Committing before the email means a mail failure below still leaves the item,
                // its links and the resulting measure stored.
                transaction.Commit();

                Serilog.Log.Debug("After commit");

                if (resultingMeasure != null)
                {
                    // The email helper catches its own exceptions, so a failure reaches the client
                    // as a failure result rather than as a thrown error.
                    var result = await SendResultingMeasureEmail(resultingMeasure.Id, effectivenessDTO);
                    if (result.HasProblem)
                    {
                        return result.ToFailureResult();
                    }
                }

                return NoContent();
            }
            catch (Exception)
            {
                transaction.Rollback();
                throw;
            }
        }

        [AuthorizeRoles(new string[] { nameof(Role.EffectivenessWrite) })]
        [HttpPut("{id}")]
        public async Task<IActionResult> PutEffectiveness(int id, EffectivenessDTO effectivenessDTO)
        {
            // Same transaction scope as Post, plus the stale attachment removal.
            using var transaction = _ctx.Database.BeginTransaction();

            try
            {
                // check mandatory tests in transaction... only then we're safe

                Serilog.Log.Debug("In transaction, perform mandatory tests");

                #region check editable

                // The route id and body id must agree, so one request cannot address one item
                // while carrying another's data.
                if (id != effectivenessDTO.Id)
                {
                    Serilog.Log.Error("Validation failed for effectiveness: {validationErrMsg}", $"ids dont match: {id} / {effectivenessDTO.Id}");
                    return BadRequest();
                }

                if (!ValidationHelper.TryValidate(new EffectivenessDTOValidator(), effectivenessDTO, out var validationErrMsg))
                {
                    Serilog.Log.Error("Validation failed for effectiveness item: {validationErrMsg}", validationErrMsg);
                    return BadRequest();
                }

                // Loaded tracked, with its attachment links, so UpsertAttachments can find links
                // already present and the mapped changes are saved.
                var effectiveness = await _ctx.Effectiveness.Include(x => x.EffectivenessFileEntries!).ThenInclude(y => y.FileEntry).Where(x => x.Id == effectivenessDTO.Id).FirstOrDefaultAsync();
                if (effectiveness == null)
                {
                    Serilog.Log.Warning("Effectiveness item not found, might have been deleted: {Id}", effectivenessDTO.Id);
                    return NotFound();
                }

                // The stored state, read before the DTO is mapped on, decides editability: only
                // New items may change.
                if (effectiveness.State != EffectivenessState.New)
                {
                    Serilog.Log.Error("Update called for effectiveness item {Id} with state {State}", effectiveness.Id, effectiveness.State);
                    return BadRequest();
                }

                // Materialized once so the emptiness check and the later helpers use the same ids;
                // at least one selected measure is required.
                var measuresIds = effectivenessDTO.MeasureDTOs.Where(x => x.Selected).Select(x => x.Id).ToList();
                if (measuresIds.Count == 0)
                {
                    Serilog.Log.Error("Update called for effectiveness item {Id} without measures", effectiveness.Id);
                    return BadRequest();
                }

                #endregion

                Serilog.Log.Debug("Updating effectiveness item");

                // Mapping onto the tracked entity is what may switch its State to Defined for the
                // check further down.
                _mapper.Map(effectivenessDTO, effectiveness);

                var measureFileEntryIds = await GetMeasureFileEntryIds(measuresIds);
                if (!UpsertAttachments(effectivenessDTO, effectiveness, measureFileEntryIds))
                {
                    return BadRequest();
                }

                // Saving here gives new FileEntry rows their keys; the link objects in the DTO
                // list are the ones now tracked, so their FileEntryId holds those keys and
                // DeleteStaleAttachments treats them as kept.
                await _ctx.SaveChangesAsync();

                // Links stored in the database but absent from the DTO list are removed by this
                // call; the save after it writes those deletions.
                await DeleteStaleAttachments(effectiveness.Id, effectivenessDTO.EffectivenessFileEntries!);

                await _ctx.SaveChangesAsync();

                Serilog.Log.Debug("Updated effectiveness item {id}, now updating measures", effectiveness.Id);

                await UpdateMeasures(effectiveness.Id, measuresIds);

                Serilog.Log.Debug("Updated measures");

                Measure? resultingMeasure = null;
                // The ResultingMeasureId test keeps a second resulting measure from being created
                // for an item that already has one.
                if (effectiveness.State == EffectivenessState.Defined && !effectiveness.ResultingMeasureId.HasValue)
                {
                    resultingMeasure = await InsertResultingMeasure(effectivenessDTO, effectiveness);
                }

                transaction.Commit();
                // Runs only after a successful commit; if the commit throws, the catch rolls back
                // and the queued files stay on disk.
                foreach (var fileEntry in _fileEntriesToDeleteAfterCommit) _fileService.Delete(fileEntry);

                Serilog.Log.Debug("After commit");

                if (resultingMeasure != null)
                {
                    var result = await SendResultingMeasureEmail(resultingMeasure.Id, effectivenessDTO);
                    if (result.HasProblem)
                    {
                        return result.ToFailureResult();
                    }
                }

                return NoContent();
            }
            catch (Exception)
            {
                transaction.Rollback();
                throw;
            }
        }

        #region helpers

        // Builds a measure in the Initial state from the DTO's resulting-measure and measures
        // fields, links it to the item through the navigation property and saves, which fills
        // measure.Id for the email lookup.
        private async Task<Measure> InsertResultingMeasure(EffectivenessDTO effectivenessDTO, Effectiveness effectiveness)
        {
            Serilog.Log.Debug("Inserting new resulting measure");

            Measure measure = new()
            {
                No = await _ctx.GetNextSeqNo(SequenceType.Measures)!, // interfere with measures sequence, but ok
                State = MeasureState.Initial,
                ResponsibleId = effectivenessDTO.ResultingMeasureResponsibleId,
                ExecutorId = effectivenessDTO.ResultingMeasureExecutorId,
                CopyToId = effectivenessDTO.ResultingMeasureCopyToId,
                Measurement = effectivenessDTO.ResultingMeasurement!,
                Scope = effectivenessDTO.MeasuresScope,
                SubdivisionDescription = effectivenessDTO.MeasuresSubdivisionDescription,
                TesteeDescription = effectivenessDTO.MeasuresTesteeDescription,
                TesteeAddress = effectivenessDTO.MeasuresTesteeAddress,
                StartDate = effectivenessDTO.ResultingMeasureStartDate,
                TargetDate = effectivenessDTO.ResultingMeasureTargetDate,
            };

            _ctx.Measures.Add(measure);

            // Setting the navigation property lets the save write the item's ResultingMeasureId
            // together with the new measure row.
            effectiveness.ResultingMeasure = measure;

            await _ctx.SaveChangesAsync();

            Serilog.Log.Debug("Inserted new resulting measure {id}", measure.Id);

            return measure;
        }

        // Reloads the measure untracked with its people and creating item, copies the four send
        // flags from the DTO and hands the model to the emailer; any exception, including
        // FirstAsync finding no row, becomes an EmailSendResult with ServerError instead of
        // propagating.
        private async Task<EmailSendResult> SendResultingMeasureEmail(int measureId, EffectivenessDTO effectivenessDTO)
        {
            try
            {
                var measure = await _ctx.Measures.AsNoTracking()
                    .Include(x => x.Responsible)
                    .Include(x => x.Executor)
                    .Include(x => x.CopyTo)
                    .Include(x => x.CreatingEffectiveness)
                    .Where(m => m.Id == measureId)
                    .FirstAsync();

                var measureEmailDTO = _mapper.Map<MeasureEmailDTO>(measure);
                measureEmailDTO.SendEmailEditor = effectivenessDTO.ResultingMeasureSendEmailEditor;
                measureEmailDTO.SendEmailResponsible = effectivenessDTO.ResultingMeasureSendEmailResponsible;
                measureEmailDTO.SendEmailExecutor = effectivenessDTO.ResultingMeasureSendEmailExecutor;
                measureEmailDTO.SendEmailCopyTo = effectivenessDTO.ResultingMeasureSendEmailCopyTo;

                return await _emailer.SendEmail(new EmailContext
                {
                    EmailEventName = "MeasureChangeEmail",
                    Model = measureEmailDTO,
                    FileService = _fileService,
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Sending email for resulting measure {MeasureId} failed", measureId);
                return new EmailSendResult { ServerError = ex.Message };
            }
        }

        // Materializing the ids lets Contains become an IN filter in SQL; the HashSet removes
        // duplicates when one file is attached to several measures, and no measure ids give an
        // empty set, so every reuse claim is then refused.
        private async Task<HashSet<int>> GetMeasureFileEntryIds(IEnumerable<int> measureIds) // all FileEntry IDs that could be used (by looking the entered measures)
        {
            var ids = measureIds.ToList();
            var fileEntryIds = new HashSet<int>();
            var usedFileEntryIds = await _ctx.MeasuresFileEntries.Where(x => ids.Contains(x.MeasureId)).Select(x => x.FileEntryId).ToListAsync();
            foreach (int id in usedFileEntryIds)
            {
                fileEntryIds.Add(id);
            }
            return fileEntryIds;
        }

        // Handles each DTO attachment in one of three ways: a link already on this item only gets
        // its description updated; a FileEntry with Id zero or below is a new upload moved into
        // this item's folder; any other FileEntry is an existing file that must be attached to a
        // selected measure. For example, with file 7 attached to selected measure 3, a request
        // reusing file 7 raises its counter from 1 to 2; if measure 3 is not selected, the method
        // logs and returns false.
        private bool UpsertAttachments(EffectivenessDTO effectivenessDTO, Effectiveness effectiveness, HashSet<int> reusableFileEntryIds)
        {
            foreach (var effectivenessFileEntry in effectivenessDTO.EffectivenessFileEntries!)
            {
                var existingFileEntry = effectivenessFileEntry.FileEntryId > 0 ? effectiveness.EffectivenessFileEntries!.FirstOrDefault(x => x.FileEntryId == effectivenessFileEntry.FileEntryId) : null;
                if (existingFileEntry != null) // existing, update only desc
                {
                    existingFileEntry.FileEntry.Description = effectivenessFileEntry.FileEntry.Description;
                    _ctx.Entry(existingFileEntry.FileEntry).State = EntityState.Modified;
                }
                else if (effectivenessFileEntry.FileEntry.Id <= 0) // brand new, not reusing, insert new, move file to Effectiveness
                {
                    effectivenessFileEntry.Effectiveness = effectiveness;
                    effectiveness.EffectivenessFileEntries!.Add(effectivenessFileEntry);
                    _ctx.Entry(effectivenessFileEntry).State = EntityState.Added;
                    (effectivenessFileEntry.FileEntry.StorageLocation, effectivenessFileEntry.FileEntry.Variant1StorageLocation) = _fileService.MoveFileFromIncoming("Effectiveness", effectiveness.Id, effectivenessFileEntry.FileEntry.StorageLocation, effectivenessFileEntry.FileEntry.IsImage());
                    effectivenessFileEntry.FileEntry.Variant2StorageLocation = null;
                    // A fresh upload has one user; the counter tracks how many links share a
                    // FileEntry so DeleteStaleAttachments knows when the file itself can go.
                    effectivenessFileEntry.FileEntry.UsageCounter = 1;
                    _ctx.Entry(effectivenessFileEntry.FileEntry).State = EntityState.Added;
                }
                else // existing, but reused, not a new file
                {
                    // Only files attached to the measures selected in this request may be reused;
                    // an id outside that set ends the whole upsert with false.
                    if (!reusableFileEntryIds.Contains(effectivenessFileEntry.FileEntry.Id)) // someone is lying to us
                    {
                        Serilog.Log.Error("Denied: effectiveness item {Id} referencing file entry {FileEntryId}", effectiveness.Id, effectivenessFileEntry.FileEntry.Id);
                        return false;
                    }
                    // The stored row replaces the client's FileEntry object, so only the counter
                    // changes and the client's copy of the other fields is never written.
                    var fileEntry = _ctx.FileEntries.Find(effectivenessFileEntry.FileEntry.Id)!;
                    fileEntry.UsageCounter += 1;
                    effectivenessFileEntry.FileEntryId = fileEntry.Id;
                    effectivenessFileEntry.FileEntry = fileEntry;
                    effectivenessFileEntry.Effectiveness = effectiveness;
                    effectiveness.EffectivenessFileEntries!.Add(effectivenessFileEntry);
                    _ctx.Entry(effectivenessFileEntry).State = EntityState.Added;
                }
            }

            return true;
        }

        // Compares the item's stored links with the ones to keep; each stale link is deleted, and
        // its FileEntry is either deleted and queued for file removal or has its counter lowered.
        // Passing an empty list, as DeleteEffectiveness does, makes every link stale.
        private async Task DeleteStaleAttachments(int effectivenessId, List<EffectivenessFileEntries> newEffectivenessFileEntries)
        {
            var usedFileEntryIds = newEffectivenessFileEntries.Select(x => x.FileEntryId).ToList();
            var currentEffectivenessFileEntries = await _ctx.EffectivenessFileEntries.Where(x => x.EffectivenessId == effectivenessId).Include(x => x.FileEntry).ToListAsync();

            foreach (var effectivenessFileEntry in currentEffectivenessFileEntries)
            {
                if (!usedFileEntryIds.Contains(effectivenessFileEntry.FileEntryId)) // stale
                {
                    // A counter of 1 or less means this link is the last user, so the row goes and
                    // its file is queued for deletion after the commit.
                    if (effectivenessFileEntry.FileEntry.UsageCounter <= 1)
                    {
                        _fileEntriesToDeleteAfterCommit.Add(effectivenessFileEntry.FileEntry);
                        _ctx.Entry(effectivenessFileEntry.FileEntry).State = EntityState.Deleted;
                    }
                    else
                    {
                        // Another link still uses the file, so only the count drops, e.g. from 2
                        // to 1, and the file stays.
                        effectivenessFileEntry.FileEntry.UsageCounter--;
                        _ctx.Entry(effectivenessFileEntry.FileEntry).State = EntityState.Modified;
                    }
                    // The stale link row itself is deleted in both branches.
                    _ctx.Entry(effectivenessFileEntry).State = EntityState.Deleted;
                }
            }
        }

        #endregion

        [AuthorizeRoles(new string[] { nameof(Role.EffectivenessWrite) })]
        [HttpDelete("{id}")]
        public async Task<IActionResult> DeleteEffectiveness(int id)
        {
            // Measure unlinking, attachment removal and the item delete commit or roll back
            // together.
            using var transaction = _ctx.Database.BeginTransaction();

            try
            {
                Serilog.Log.Debug("In transaction, perform mandatory tests");

                var effectiveness = await _ctx.Effectiveness.FindAsync(id);
                if (effectiveness == null)
                {
                    Serilog.Log.Warning("Effectiveness item not found, might have been deleted: {Id}", id);
                    return NotFound();
                }
                // As with updates, only items still in the New state may be deleted.
                if (effectiveness.State != EffectivenessState.New)
                {
                    Serilog.Log.Error("Delete called for effectiveness item {Id} with state {State}", effectiveness.Id, effectiveness.State);
                    return BadRequest();
                }

                Serilog.Log.Debug("Updating measure and deleting effectiveness");

                // sets effectivenessId on measure to null and state from effective to defined
                await UpdateMeasures(id, Array.Empty<int>());
                // Marks the item's links and files for deletion; the single save below writes
                // these together with the item removal.
                await DeleteStaleAttachments(id, new List<EffectivenessFileEntries>());

                _ctx.Effectiveness.Remove(effectiveness);

                await _ctx.SaveChangesAsync();

                Serilog.Log.Debug("Deleted effectiveness");

                transaction.Commit();
                // Files are removed only once the commit has succeeded, matching PutEffectiveness.
                foreach (var fileEntry in _fileEntriesToDeleteAfterCommit) _fileService.Delete(fileEntry);

                Serilog.Log.Debug("After commit");

                return NoContent();
            }
            catch (Exception)
            {
                transaction.Rollback();
                throw;
            }
        }

        // cannot use EF change, because FK not setup in model, Measure is not aware, but setting Measure.EffectivenessId
        // would force us to load all measures for efficiency item, which can be many...just to disconnect them
        private async Task UpdateMeasures(int effectivenessId, IEnumerable<int> measureIds)
        {

            // disconnect measures that are not listed
            var idList = string.Join(',', measureIds.Append(-1)); // -1 is never used, so ensure always at least 1 to avoid exception
            // Both statements bypass the change tracker and run in the open transaction. For ids 4
            // and 9 the list is "4,9,-1": the first statement returns this item's Effective
            // measures other than 4 and 9 to Defined with no link; the second links 4 and 9 and
            // sets them Effective only if they are Defined and unlinked, so a measure already
            // linked to another item is left there. With no ids the list is "-1" and every measure
            // of the item is unlinked.
            await _ctx.Database.ExecuteSqlRawAsync($"""

                UPDATE Measures
                SET    State = '{MeasureState.Defined}',  
                       EffectivenessId = NULL
                WHERE  Id NOT IN ({idList})
                AND    State = '{MeasureState.Effective}'
                AND    EffectivenessId = {effectivenessId}

            """);

            // make sure the listed are connected to effectiveness item (from other effectiveness items perhaps)
            await _ctx.Database.ExecuteSqlRawAsync($"""

                UPDATE Measures
                SET    State = '{MeasureState.Effective}',
                       EffectivenessId = {effectivenessId}
                WHERE  Id IN ({idList})
                AND    State = '{MeasureState.Defined}'
                AND    EffectivenessId IS NULL

            """);

        }
    }
}
