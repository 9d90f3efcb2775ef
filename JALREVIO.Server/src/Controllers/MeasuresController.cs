/*
 * Serves the REST endpoints for measures: listing and reading them with their people, location,
 * defects and attachments, and creating, editing, deleting and closing them. Every write runs
 * inside one database transaction. The measure row is saved, attachments are upserted or released
 * through UpsertAttachments and DeleteStaleAttachments, and linked defects change state through
 * raw SQL in UpdateDefects or UpdateDefectsForClose, all before the commit. Files on disk are
 * removed only after a successful commit, taken from _fileEntriesToDeleteAfterCommit. Create, edit
 * and close then reload the committed measure and pass it to the emailer. A mail failure yields a
 * failure result but does not undo the saved data.
 */
using AutoMapper;
using FluentValidation.Results;
using JALREVIO.Client.Helpers;
using JALREVIO.Server.Data;
using JALREVIO.Server.Helpers;
using JALREVIO.Server.Services;
using JALREVIO.Server.Services.Emails;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Serilog;

namespace JALREVIO.Server.Controllers;

[AuthorizeRoles("MeasuresRead", "MeasuresWrite")]
[Route("api/[controller]")]
[ApiController]
public class MeasuresController : ControllerBase
{
    private readonly ApplicationDbContext _ctx;
    private readonly IMapper _mapper;
    private readonly FileService _fileService;
    /// <summary>
    /// Collects attachments whose last reference was removed during the current request.
    /// DeleteStaleAttachments fills this list, and the physical files are deleted only after
    /// ta.Commit(), so a rolled-back request leaves every file on disk. The list lives as long as
    /// the controller instance, which ASP.NET Core creates per request.
    /// </summary>
    private readonly List<FileEntry> _fileEntriesToDeleteAfterCommit = new();
    private readonly IEmailer _emailer;

    public MeasuresController(IWebHostEnvironment env, ApplicationDbContext context, IMapper mapper, IConfiguration config, IEmailer emailer)
    {
        _ctx = context;
        _mapper = mapper;
        // The file service is bound to the context's tenant number, the content root and the
        // configured DocumentsPath, so every file operation in this controller uses that tenant
        // and base path.
        _fileService = new FileService(context.TenantNo, env.ContentRootPath, config.GetValue<string>("DocumentsPath"));
        _emailer = emailer;
    }

    // GET: api/Measures
    [AuthorizeRoles("MeasuresRead")]
    [HttpGet]
    public async Task<ActionResult<IEnumerable<MeasureDTO>>> GetMeasures()
    {
        try
        {
            // Loads every measure the context's query filters let through, with each navigation
            // the DTO mapping reads. AsNoTracking is used because nothing here is saved.
            List<Measure> measures = await _ctx.Measures
                                               .Include(x => x.Responsible)
                                               .Include(x => x.Executor)
                                               .Include(x => x.CopyTo)
                                               .Include(x => x.FinishedResponsible)
                                               .Include(x => x.FinishedExecutor)
                                               .Include(x => x.FinishedCopyTo)
                                               .Include(x => x.Location)
                                               .Include(x => x.PayingOffice)
                                               .Include(x => x.CreatingEffectiveness)
                                                    .ThenInclude(x => x.Responsible)
                                               .Include(x => x.Defects)
                                                    .ThenInclude(x => x.Checkpoint)
                                               .Include(x => x.MeasuresFileEntries)
                                                    .ThenInclude(x => x.FileEntry)
                                               .AsNoTracking()
                                               .ToListAsync();
            // Sorting happens in memory after loading, highest number first: numbers 9, 15, 12
            // come back as 15, 12, 9.
            measures = measures.OrderByDescending(x => x.No)
                               .ToList();
            List<MeasureDTO> dtos = _mapper.Map<List<MeasureDTO>>(measures);
            return Ok(dtos);
        }
        catch (Exception)
        {
            throw;
        }
    }

    // GET: api/Measures/ForEffectiveness
    [AuthorizeRoles("MeasuresRead")]
    [HttpGet("ForEffectiveness")]
    public async Task<ActionResult<IEnumerable<MeasureDTO>>> GetMeasuresForEffectiveness()
    {
        try
        {
            // Only measures in state Defined are offered here, and CloseMeasure is what sets that
            // state. Unlike GetMeasures, this query does not load CreatingEffectiveness.
            List<Measure> measures = await _ctx.Measures
                                               .Where(x => x.State == MeasureState.Defined)
                                               .Include(x => x.Responsible)
                                               .Include(x => x.Executor)
                                               .Include(x => x.CopyTo)
                                               .Include(x => x.FinishedResponsible)
                                               .Include(x => x.FinishedExecutor)
                                               .Include(x => x.FinishedCopyTo)
                                               .Include(x => x.Location)
                                               .Include(x => x.PayingOffice)
                                               .Include(x => x.Defects)
                                                    .ThenInclude(x => x.Checkpoint)
                                               .Include(x => x.MeasuresFileEntries)
                                                    .ThenInclude(x => x.FileEntry)
                                               .AsNoTracking()
                                               .ToListAsync();
            measures = measures.OrderByDescending(x => x.No)
                               .ToList();
            List<MeasureDTO> dtos = _mapper.Map<List<MeasureDTO>>(measures);
            return Ok(dtos);
        }
        catch (Exception)
        {
            throw;
        }
    }

    // GET: api/Measures/5
    [HttpGet("{id}")]
    [AuthorizeRoles("MeasuresRead")]
    public async Task<ActionResult<MeasureDTO>> GetMeasure(int id)
    {
        try
        {
            // Loads a deeper graph than the list endpoints: Effectiveness, plus each defect's
            // checkpoint, checklist and subdivision. An id that is deleted or hidden by a query
            // filter gives null, and therefore 404.
            Measure? measure = await _ctx.Measures
                                         .Where(x => x.Id == id)
                                         .Include(x => x.Responsible)
                                         .Include(x => x.Executor)
                                         .Include(x => x.CopyTo)
                                         .Include(x => x.FinishedResponsible)
                                         .Include(x => x.FinishedExecutor)
                                         .Include(x => x.FinishedCopyTo)
                                         .Include(x => x.Location)
                                         .Include(x => x.PayingOffice)
                                         .Include(x => x.CreatingEffectiveness)
                                            .ThenInclude(x => x.Responsible)
                                         .Include(x => x.Effectiveness)
                                         .Include(x => x.Defects)
                                            .ThenInclude(x => x.Checkpoint)
                                                .ThenInclude(x => x.Checklist)
                                                    .ThenInclude(x => x.Subdivision)
                                         .Include(x => x.MeasuresFileEntries)
                                            .ThenInclude(x => x.FileEntry)
                                         .AsNoTracking()
                                         .FirstOrDefaultAsync();

            if (measure == null)
            {
                Log.Warning("Measure item not found, might have been deleted: {Id}", id);
                return NotFound();
            }
            MeasureDTO dto = _mapper.Map<MeasureDTO>(measure);
            return Ok(dto);
        }
        catch (Exception)
        {
            throw;
        }
    }

    // POST: api/Measures
    [HttpPost]
    [AuthorizeRoles("MeasuresWrite")]
    public async Task<ActionResult<Checklist>> PostMeasure(MeasureDTO measureDTO)
    {
        using IDbContextTransaction ta = _ctx.Database.BeginTransaction();
        try
        {
            Log.Debug("In transaction, perform mandatory tests");
            // A create must carry id 0; any other id is refused before anything is written.
            // Returning here disposes the transaction without a commit, so nothing is kept.
            if (measureDTO.Id != 0)
            {
                Log.Error("Create called with an existing measure item: id={Id}", measureDTO.Id);
                return BadRequest();
            }
            MeasureDTOValidator validator = new();

            // The server owns these fields. The number comes from the Measures sequence, and the
            // state and every closing field are reset, so client values for them are ignored. They
            // are set before validation so the validator sees the final values.
            measureDTO.No                       = await _ctx.GetNextSeqNo(SequenceType.Measures);
            measureDTO.State                    = MeasureState.Initial;
            measureDTO.FinishedDate             = null;
            measureDTO.FinishedRemark           = null;
            measureDTO.FinishedResponsibleId    = null;
            measureDTO.FinishedExecutorId       = null;
            measureDTO.FinishedCopyToId         = null;
            measureDTO.CreatingEffectivenessId  = null;

            if (!ValidationHelper.TryValidate(validator, measureDTO, out List<ValidationFailure> failures))
            {
                Log.Error("Validation failed for measure close item: {validationErrMsg}", failures);
                return BadRequest();
            }

            // For a create the measure id is still 0 here. Only defect DTOs flagged Selected are
            // passed on.
            List<int> defectsIds = await GetDefectIdsForUpdate(measureDTO.Id, measureDTO.DefectDTOs.Where(x => x.Selected)
                                                                                                     .Select(x => x.Id));
            Log.Debug("Inserting measure");
            Measure measure = _mapper.Map<Measure>(measureDTO);
            // A new measure is promoted to Responsible at once when both ExecutorId and
            // ResponsibleId are greater than zero. With executor 5 and responsible 8 it becomes
            // Responsible; with executor 5 and responsible 0 it stays Initial.
            if (measure.State         == MeasureState.Initial
             && measure.ExecutorId   is > 0
             && measure.ResponsibleId is > 0) measure.State = MeasureState.Responsible;
            _ctx.Measures.Add(measure);
            // Saving first generates measure.Id. The attachments' folder, UpdateDefects and the
            // e-mail reload need that id.
            await _ctx.SaveChangesAsync();

            // Existing file entries may be referenced by id only if they are attached to one of
            // the defects being linked. Any other id makes UpsertAttachments refuse the request.
            HashSet<int> reusableFileEntryIds = await GetDefectFileEntryIds(defectsIds);
            if (!UpsertAttachments(measureDTO, measure, reusableFileEntryIds)) return BadRequest();

            // Persists the attachment links and changed file entries before the raw SQL in
            // UpdateDefects runs on the same connection.
            await _ctx.SaveChangesAsync();

            Log.Debug("Inserted Measure, updating defects");
            // UpdateDefects runs inside the same transaction, so a failure there also rolls back
            // the new measure and its attachment rows.
            await UpdateDefects(measure.Id, defectsIds);
            Log.Debug("Updated defects");

            ta.Commit();
            Log.Debug("After commit");

            // E-mail is sent after the commit. The measure stays saved even when sending fails or
            // throws; the client then gets the EmailSendResult failure result instead of 204.
            try
            {
                // The measure is reloaded without tracking, so the mail model reflects the defect
                // states written by raw SQL. The per-recipient send flags come from the request,
                // not from the database.
                MeasureEmailDTO email = await LoadMeasureEmailDTO(measure.Id);
                email.SendEmailEditor     = measureDTO.SendEmailEditor;
                email.SendEmailExecutor   = measureDTO.SendEmailExecutor;
                email.SendEmailResponsible= measureDTO.SendEmailResponsible;
                email.SendEmailCopyTo     = measureDTO.SendEmailCopyTo;
                EmailSendResult res       = await _emailer.SendEmail(new EmailContext
                {
                     EmailEventName = "MeasureChangeEmail"
                   , Model          = email
                   , FileService    = _fileService
                });
                if (res.HasProblem) return res.ToFailureResult();
            }
            catch (Exception)
            {
                return new EmailSendResult().ToFailureResult();
            }
            Log.Debug("After Sending E-Mail");

            return NoContent();
        }
        catch (Exception)
        {
            // Any exception before the commit undoes every database write of this request, and the
            // exception is then rethrown.
            ta.Rollback();
            throw;
        }
    }

    // PUT: api/Measures/5
    [HttpPut("{id}")]
    [AuthorizeRoles("MeasuresWrite")]
    public async Task<IActionResult> PutMeasure(int id, MeasureDTO measureDTO)
    {
        using IDbContextTransaction ta = _ctx.Database.BeginTransaction();
        try
        {
            Log.Debug("In transaction, perform mandatory tests");
            // The route id and the body id must agree, so one request cannot edit a measure other
            // than the one its URL names.
            if (id != measureDTO.Id)
            {
                Log.Error("Validation failed for measure: {validationErrMsg}", $"ids dont match: {id} / {measureDTO.Id}");
                return BadRequest();
            }

            MeasureDTOValidator validator = new();

            if (!ValidationHelper.TryValidate(validator, measureDTO, out List<ValidationFailure> failures))
            {
                Log.Error("Validation failed for measure close item: {validationErrMsg}", failures);
                return BadRequest();
            }

            // Loaded with tracking and with its attachment links, because UpsertAttachments
            // matches incoming entries against these links by FileEntryId.
            Measure? measure = await _ctx.Measures
                                         .Where(x => x.Id == measureDTO.Id)
                                         .Include(x => x.MeasuresFileEntries)
                                            .ThenInclude(x => x.FileEntry)
                                         .FirstOrDefaultAsync();
            if (measure == null)
            {
                Log.Warning("Measure item not found, might have been deleted: {Id}", id);
                return NotFound();
            }
            // Only measures still in Initial or Responsible may be edited; a Defined measure, or
            // one in any other state, is rejected.
            if (measure.State != MeasureState.Initial && measure.State != MeasureState.Responsible)
            {
                Log.Error("Update called for measure {Id} with state {State}", measure.Id, measure.State);
                return BadRequest();
            }

            // Copies the stored server-owned values onto the DTO, so the mapping below writes them
            // back unchanged. Only the remaining fields can actually be edited.
            measureDTO.No                       = measure.No;
            measureDTO.State                    = measure.State;
            measureDTO.FinishedDate             = measure.FinishedDate;
            measureDTO.FinishedRemark           = measure.FinishedRemark;
            measureDTO.FinishedResponsibleId    = measure.FinishedResponsibleId;
            measureDTO.FinishedExecutorId       = measure.FinishedExecutorId;
            measureDTO.FinishedCopyToId         = measure.FinishedCopyToId;
            measureDTO.CreatingEffectivenessId  = measure.CreatingEffectivenessId;

            List<int> defectsIds = await GetDefectIdsForUpdate(measureDTO.Id, measureDTO.DefectDTOs.Where(x => x.Selected)
                                                                                                     .Select(x => x.Id));
            Log.Debug("Updating measure");
            _mapper.Map(measureDTO, measure);
            // Same promotion rule as in PostMeasure. A measure already in Responsible keeps that
            // state even if its executor or responsible is cleared.
            if (measure.State       == MeasureState.Initial
             && measure.ExecutorId   > 0
             && measure.ResponsibleId > 0) measure.State = MeasureState.Responsible;

            HashSet<int> reusableFileEntryIds = await GetDefectFileEntryIds(defectsIds);
            if (!UpsertAttachments(measureDTO, measure, reusableFileEntryIds)) return BadRequest();

            // After this save, newly inserted links exist in the database, so
            // DeleteStaleAttachments reads them too. They survive only because saving also filled
            // their FileEntryId on the same objects in the request's list.
            await _ctx.SaveChangesAsync();
            await DeleteStaleAttachments(measure.Id, measureDTO.MeasuresFileEntries);

            // Saves the link deletions, file-entry deletions and usage-counter changes that
            // DeleteStaleAttachments only marked.
            await _ctx.SaveChangesAsync();

            Log.Debug("Updated measure, updating defects");
            await UpdateDefects(measure.Id, defectsIds);
            Log.Debug("Updated defects");

            ta.Commit();
            // Files are removed from disk only now, after the commit, so a failed transaction
            // never loses a file that the database still references.
            foreach (var fileEntry in _fileEntriesToDeleteAfterCommit) _fileService.Delete(fileEntry);
            Log.Debug("After commit");

            try
            {
                // Same mail path as PostMeasure, using the change event and the send flags from
                // this request.
                MeasureEmailDTO email = await LoadMeasureEmailDTO(measure.Id);
                email.SendEmailEditor     = measureDTO.SendEmailEditor;
                email.SendEmailExecutor   = measureDTO.SendEmailExecutor;
                email.SendEmailResponsible= measureDTO.SendEmailResponsible;
                email.SendEmailCopyTo     = measureDTO.SendEmailCopyTo;
                EmailSendResult res       = await _emailer.SendEmail(new EmailContext
                {
                     EmailEventName = "MeasureChangeEmail"
                   , Model          = email
                   , FileService    = _fileService
                });
                if (res.HasProblem) return res.ToFailureResult();
            }
            catch (Exception)
            {
                return new EmailSendResult().ToFailureResult();
            }
            Log.Debug("After Sending E-Mail");

            return NoContent();
        }
        catch (Exception)
        {
            ta.Rollback();
            throw;
        }
    }

    // DELETE: api/Measures/5
    [HttpDelete("{id}")]
    [AuthorizeRoles("MeasuresWrite")]
    public async Task<IActionResult> DeleteMeasure(int id)
    {
        using IDbContextTransaction ta = _ctx.Database.BeginTransaction();
        try
        {
            Log.Debug("In transaction, perform mandatory tests");
            // FindAsync loads only the measure row; its defects and attachment links are handled
            // by the helpers below.
            Measure? measure = await _ctx.Measures.FindAsync(id);
            if (measure == null)
            {
                Log.Warning("Measure item not found, might have been deleted: {Id}", id);
                return NotFound();
            }
            // Measures that are Defined, or in any state other than Initial or Responsible, cannot
            // be deleted.
            if (measure.State != MeasureState.Initial && measure.State != MeasureState.Responsible)
            {
                Log.Error("Delete called for measure {Id} with state {State}", measure.Id, measure.State);
                return BadRequest();
            }

            Log.Debug("Updating defects beferoe deleting measure");
            // An empty id list makes UpdateDefects release every defect in state Measure linked to
            // this measure, setting it back to New and unlinked.
            await UpdateDefects(id, Array.Empty<int>());
            // An empty list marks every attachment link as stale. File entries used only by this
            // measure are deleted and queued for disk removal; shared ones lose one usage.
            await DeleteStaleAttachments(id, new List<MeasuresFileEntries>());
            Log.Debug("Updated defects, deleting measure");

            // The measure is removed in the same save as the marked attachment changes, after the
            // raw SQL has already unlinked its defects.
            _ctx.Measures.Remove(measure);
            await _ctx.SaveChangesAsync();

            Log.Debug("Deleted measure");

            ta.Commit();
            foreach (var fileEntry in _fileEntriesToDeleteAfterCommit) _fileService.Delete(fileEntry);
            Log.Debug("After commit");

            return NoContent();
        }
        catch (Exception)
        {
            ta.Rollback();
            throw;
        }
    }

    // PUT: api/Measures/5/Close
    [HttpPut("{id}/Close")]
    [AuthorizeRoles("MeasuresWrite")]
    public async Task<ActionResult> CloseMeasure(int id, MeasureCloseDTO measureCloseDTO)
    {
        using IDbContextTransaction ta = _ctx.Database.BeginTransaction();
        try
        {
            Log.Debug("In transaction, perform mandatory tests");
            // Loaded with tracking together with its defects and their checkpoints; the closing
            // fields below are written to this tracked entity.
            Measure? measure = await _ctx.Measures
                                         .Include(m => m.Defects)
                                             .ThenInclude(x => x.Checkpoint)
                                         .Where(m => m.Id == id)
                                         .FirstOrDefaultAsync();

            // The existence check comes before validation, so an unknown id gives 404 even when
            // the body is invalid.
            MeasureCloseDTOValidator validator = new();
            if (measure == null)
            {
                Log.Warning("Measure item not found, might have been deleted: {Id}", id);
                return NotFound();
            }
            if (!ValidationHelper.TryValidate(validator, measureCloseDTO, out List<ValidationFailure> failures))
            {
                Log.Error("Validation failed for measrure close item: {validationErrMsg}", failures);
                return BadRequest();
            }
            // Only an open measure (Initial or Responsible) can be closed, so closing the same
            // measure a second time is rejected here.
            if (measure.State != MeasureState.Initial && measure.State != MeasureState.Responsible)
            {
                Log.Error("Close called for measure {Id} with state {State}", measure.Id, measure.State);
                return BadRequest();
            }

            Log.Debug("Closing measure");
            // Setting Defined makes the measure appear in GetMeasuresForEffectiveness and blocks
            // any further edit, delete or close.
            measure.State                    = MeasureState.Defined;
            measure.FinishedDate             = measureCloseDTO.FinishedDate;
            measure.FinishedRemark           = measureCloseDTO.FinishedRemark;
            measure.FinishedResponsibleId    = measureCloseDTO.FinishedResponsibleId;
            measure.FinishedExecutorId       = measureCloseDTO.FinishedExecutorId;
            measure.FinishedCopyToId         = measureCloseDTO.FinishedCopyToId;
            await _ctx.SaveChangesAsync();
            Log.Debug("Closed measure, updating defects");
            // Every defect linked to the measure becomes Closed within the same transaction as the
            // measure update.
            await UpdateDefectsForClose(id);
            Log.Debug("Updated defects");

            ta.Commit();
            Log.Debug("After commit");

            try
            {
                MeasureEmailDTO email = await LoadMeasureEmailDTO(measure.Id);
                email.SendEmailEditor     = measureCloseDTO.SendEmailEditor;
                email.SendEmailExecutor   = measureCloseDTO.SendEmailExecutor;
                email.SendEmailResponsible= measureCloseDTO.SendEmailResponsible;
                email.SendEmailCopyTo     = measureCloseDTO.SendEmailCopyTo;
                EmailSendResult res       = await _emailer.SendEmail(new EmailContext
                {
                     EmailEventName = "MeasureCloseEmail"
                   , Model          = email
                   , FileService    = _fileService
                });
                if (res.HasProblem) return res.ToFailureResult();
            }
            catch (Exception)
            {
                return new EmailSendResult().ToFailureResult();
            }
            Log.Debug("After Sending E-Mail");

            // Close answers 200 on success, whereas create and edit answer 204.
            return Ok();
        }
        catch (Exception)
        {
            ta.Rollback();
            throw;
        }
    }

    /// <summary>
    /// Reads the committed measure with everything the mail model needs and maps it to
    /// MeasureEmailDTO. FirstAsync throws when the id no longer exists; each caller catches that
    /// and returns the e-mail failure result.
    /// </summary>
    private async Task<MeasureEmailDTO> LoadMeasureEmailDTO(int measureId)
    {
        Measure measure = await _ctx.Measures
                                    .Where(m => m.Id == measureId)
                                    .Include(m => m.Responsible)
                                    .Include(m => m.Executor)
                                    .Include(m => m.CopyTo)
                                    .Include(m => m.FinishedResponsible)
                                    .Include(m => m.FinishedExecutor)
                                    .Include(m => m.FinishedCopyTo)
                                    .Include(m => m.Defects)
                                        .ThenInclude(d => d.Checkpoint)
                                            .ThenInclude(c => c.Checklist)
                                                .ThenInclude(c => c.Subdivision)
                                    .Include(m => m.CreatingEffectiveness)
                                    .Include(m => m.MeasuresFileEntries)
                                        .ThenInclude(mfe => mfe.FileEntry)
                                    .AsNoTracking()
                                    .FirstAsync();
        return _mapper.Map<MeasureEmailDTO>(measure);
    }

    /// <summary>
    /// Ids of the defects this measure should end up linked to: the selected defects that are
    /// visible to the current user (hides defects of other departments), plus every defect
    /// already linked that the user cannot see because of the department filter, so linked
    /// defects they cannot see are neither removed nor stolen by another measure.
    /// </summary>
    private async Task<List<int>> GetDefectIdsForUpdate(int measureId, IEnumerable<int> selectedDefectIds)
    {
        // Materialised once so the same list can be translated into an IN condition in the query
        // below.
        List<int> ids             = selectedDefectIds.ToList();
        // Passes the selection through the normal query filters, which drops ids the user may not
        // see as well as ids that do not exist.
        List<int> visibleSelected = await _ctx.Defects.Where(x => ids.Contains(x.Id)).Select(x => x.Id).ToListAsync();
        // Lifts only the filter named Department, so this list also holds linked defects hidden
        // from the current user.
        List<int> linked          = await _ctx.Defects.IgnoreQueryFilters(["Department"])
                                                      .Where(x => x.MeasureId == measureId)
                                                      .Select(x => x.Id)
                                                      .ToListAsync();
        List<int> visibleLinked   = await _ctx.Defects.Where(x => x.MeasureId == measureId)
                                                      .Select(x => x.Id)
                                                      .ToListAsync();
        // Example: selected 1, 2, 3 with 3 hidden gives visibleSelected 1, 2; linked 2, 4 with
        // only 2 visible leaves 4; the result is 1, 2, 4. The two parts never overlap, because one
        // holds only visible ids and the other only hidden ones.
        return [.. visibleSelected, .. linked.Except(visibleLinked)];
    }

    /// <summary>
    /// Collects the ids of every file entry attached to the given defects. Duplicates collapse in
    /// the set, and an empty input gives an empty set.
    /// </summary>
    private async Task<HashSet<int>> GetDefectFileEntryIds(IEnumerable<int> defectIds)
    {
        var ids = defectIds.ToList();
        var result = new HashSet<int>();
        var fileEntryIds = await _ctx.Defects
                                     .Where(x => ids.Contains(x.Id))
                                     .SelectMany(x => x.DefectsFileEntries)
                                     .Select(x => x.FileEntryId)
                                     .ToListAsync();
        foreach (var fileEntryId in fileEntryIds) result.Add(fileEntryId);
        return result;
    }

    /// <summary>
    /// Applies the request's attachment list to the measure, handling three cases per entry, and
    /// returns false to refuse the request. It only changes tracked state; the caller saves.
    /// measure.Id must already be set, because new files are moved into a folder keyed by it.
    /// </summary>
    private bool UpsertAttachments(MeasureDTO measureDTO, Measure measure, HashSet<int> reusableFileEntryIds)
    {
        // upsert (update/insert) file entries
        foreach (MeasuresFileEntries measureFileEntry in measureDTO.MeasuresFileEntries)
        {
            // update existing data
            MeasuresFileEntries? existingMeasureFileEntry = measureFileEntry.FileEntryId > 0
                ? measure.MeasuresFileEntries.FirstOrDefault(x => x.FileEntryId == measureFileEntry.FileEntryId)
                : null;
            // Case 1: the entry is already linked to this measure. Only its description is taken
            // from the request, and the file entry is marked modified.
            if (existingMeasureFileEntry != null)
            {
                existingMeasureFileEntry.FileEntry.Description = measureFileEntry.FileEntry.Description;
                _ctx.Entry(existingMeasureFileEntry.FileEntry).State = EntityState.Modified;
            }
            // insert new data
            else if (measureFileEntry.FileEntry.Id < 1)
            {
                // Case 2: a new upload, whose FileEntry.Id is below 1, is attached to the measure.
                // Its file is moved from the incoming area into the Measures folder for this
                // measure id, and the call returns both storage locations based on whether the
                // file is an image.
                measureFileEntry.Measure = measure;
                measure.MeasuresFileEntries.Add(measureFileEntry);
                _ctx.Entry(measureFileEntry.FileEntry).State = EntityState.Added;
                (measureFileEntry.FileEntry.StorageLocation
                ,measureFileEntry.FileEntry.Variant1StorageLocation) = _fileService.MoveFileFromIncoming("Measures", measure.Id, measureFileEntry.FileEntry.StorageLocation
                                                                                                        , measureFileEntry.FileEntry.IsImage());
                measureFileEntry.FileEntry.Variant2StorageLocation   = null;
                // A fresh upload starts with exactly one user: this link.
                measureFileEntry.FileEntry.UsageCounter              = 1;
                _ctx.Entry(measureFileEntry).State = EntityState.Added;
            }
            // usage counter
            else
            {
                // Case 3: an existing file entry not yet linked to this measure. It is accepted
                // only when it belongs to one of the defects being linked; any other id ends the
                // request with false.
                if (!reusableFileEntryIds.Contains(measureFileEntry.FileEntry.Id))
                {
                    Log.Error("Denied: measure {Id} referencing file entry {FileEntryId}", measure.Id, measureFileEntry.FileEntry.Id);
                    return false;
                }
                // The id came from the defect query, so the entry exists in the database. Its
                // usage counter goes up by one, for example from 1 to 2, because another link now
                // shares the file.
                FileEntry fileEntry = _ctx.FileEntries.Find(measureFileEntry.FileEntry.Id)!;
                fileEntry.UsageCounter++;
                measureFileEntry.FileEntryId = fileEntry.Id;
                measureFileEntry.FileEntry   = fileEntry;
                measureFileEntry.Measure     = measure;
                measure.MeasuresFileEntries.Add(measureFileEntry);
                _ctx.Entry(measureFileEntry).State = EntityState.Added;
            }
        }
        return true;
    }

    /// <summary>
    /// Removes this measure's links whose FileEntryId is not in the given list. A file entry with
    /// UsageCounter 1 or less is deleted and queued in _fileEntriesToDeleteAfterCommit. A shared
    /// entry is decremented, for example from 3 to 2, and kept. Changes are only marked; the caller
    /// saves.
    /// </summary>
    private async Task DeleteStaleAttachments(int measureId, List<MeasuresFileEntries> newMeasuresFileEntries)
    {
        // delete file entries
        List<int> usedFileEntryIds = newMeasuresFileEntries.Select(x => x.FileEntryId).ToList();
        List<MeasuresFileEntries> measuresFileEntries = await _ctx.MeasuresFileEntries.Where(x => x.MeasureId == measureId)
                                                                                      .Include(x => x.FileEntry)
                                                                                      .ToListAsync();
        foreach (var measureFileEntry in measuresFileEntries)
        {
            if (usedFileEntryIds.Contains(measureFileEntry.FileEntryId)) continue;

            if (measureFileEntry.FileEntry.UsageCounter <= 1)
            {
                _fileEntriesToDeleteAfterCommit.Add(measureFileEntry.FileEntry);
                _ctx.Entry(measureFileEntry.FileEntry).State = EntityState.Deleted;
            }
            else
            {
                measureFileEntry.FileEntry.UsageCounter -= 1;
                _ctx.Entry(measureFileEntry.FileEntry).State = EntityState.Modified;
            }
            // The link row itself is deleted in both cases.
            _ctx.Entry(measureFileEntry).State = EntityState.Deleted;
        }
    }

    /// <summary>
    /// Singular measure-to-defect link transactions (FUL + DB). Guarded by state so badly formed repeated requests won't hit wrong defects.
    /// </summary>
    private async Task UpdateDefects(int measureId, IEnumerable<int> defectIds)
    {
        // Example: ids 1 and 2 give "1,2,-1". With no ids the list is just "-1", so NOT IN matches
        // every linked defect and IN matches none.
        string idList = string.Join(",", defectIds.Append(-1));  // -1 keeps the id list valid if no defects were selected
        // These statements run immediately against the database, outside the change tracker but
        // inside the open transaction. Enum names are written as quoted text and compared to the
        // State column. This first statement sends defects of this measure that are in state
        // Measure and no longer listed back to New and unlinks them. Defects in any other state
        // are left alone.
        await _ctx.Database.ExecuteSqlRawAsync($@"
                UPDATE Defects
                SET    State = '{DefectState.New}',  
                       MeasureId = NULL
                WHERE  Id NOT IN ({idList})
                AND    State = '{DefectState.Measure}'
                AND    MeasureId = {measureId}
            ");
        // Listed defects that are New and unlinked are linked and set to Measure. A listed defect
        // already linked to this measure matches neither statement and stays unchanged; one linked
        // to another measure is not taken over.
        await _ctx.Database.ExecuteSqlRawAsync($@"
                UPDATE Defects
                SET    State = '{DefectState.Measure}',
                       MeasureId = {measureId}
                WHERE  Id IN ({idList})
                AND    State = '{DefectState.New}'
                AND    MeasureId IS NULL
            ");
    }

    /// <summary>
    /// Singular measure-to-defect link transaction (FUL + DB). Guarded not to need to be, since only closing a measure with all its defects.
    /// </summary>
    private async Task UpdateDefectsForClose(int measureId)
    {
        // Sets every defect linked to the measure to Closed, whatever its current state. The
        // interpolated values are sent as parameters.
        await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                UPDATE Defects
                SET    State = {DefectState.Closed.ToString()}
                WHERE  MeasureId = {measureId}
            ");
    }

 }
