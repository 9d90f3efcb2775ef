/*
 * Serves the single company record (always id 1) and its catalog data over HTTP: reading it with
 * its responsible person, department, categories, included areas and attachments, and writing it
 * back inside one database transaction. PutItem checks ids, department and validation, then
 * inserts or updates the row, reconciles attachments through UpsertAttachments and
 * DeleteStaleAttachments, and rebuilds the derived CompaniesAreas rows with raw SQL before
 * committing. Files whose entries were dropped are collected in a list and deleted from storage
 * only after the commit, so an exception before it leaves them on disk. Catalog endpoints filter
 * categories and areas by the context's current data version.
 */
using AutoMapper;
using JALREVIO.Client.Helpers;
using JALREVIO.Server.Data;
using JALREVIO.Server.Helpers;
using JALREVIO.Server.Services;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace JALREVIO.Server.Controllers;

[Route("api/[controller]")]
[ApiController]
[AuthorizeRoles("MasterdataRead", "MasterdataWrite")]
public class CompaniesController : ControllerBase
{
    private readonly ApplicationDbContext _ctx;
    private readonly IMapper _mapper;
    private readonly FileService _fileService;
    /// <summary>
    /// Filled by DeleteStaleAttachments and drained by PutItem only after ta.Commit(), so storage
    /// files are removed only once the database deletion is committed.
    /// </summary>
    private readonly List<FileEntry> _fileEntriesToDeleteAfterCommit = new();

    public CompaniesController(IWebHostEnvironment env, ApplicationDbContext context, IMapper mapper, IConfiguration config)
    {
        _ctx = context;
        _mapper = mapper;
        // The null-forgiving operator only silences the compiler warning, so a missing
        // DocumentsPath setting is passed on as null.
        _fileService = new FileService(context.TenantNo, env.ContentRootPath, config.GetValue<string>("DocumentsPath")!);
    }


    #region "CRUD"

    [HttpGet("{id}")]
    [AuthorizeRoles("MasterdataRead")]
    public async Task<ActionResult<CompanyDTO>> GetItemById(int id)
    {
        try
        {
            // Only id 1 is accepted, because there is just one company record.
            if (id != 1) 
            {
                Log.Error("Validation failed for company: {validationErrMsg}", $"ids dont match: 1 / {id}");
                return BadRequest();
            }

            Company? item = await _ctx.Company
                .Where(x => x.Id == id)
                .Include(x => x.Responsible)
                .Include(x => x.Department)
                .Include(x => x.CompaniesCategories).ThenInclude(x => x.Category)
                .Include(x => x.IncludedAreas).ThenInclude(x => x.Area)
                .Include(x => x.CompaniesFileEntries).ThenInclude(x => x.FileEntry)
                .AsNoTracking()
                .FirstOrDefaultAsync();

            Company dbItem;
            // When no row exists yet, a blank company with id 1 and the caller's department is
            // returned, so the client always gets an object to edit.
            if (item == null)
            {
                dbItem = new Company { Id = 1, DepartmentId = _ctx.DepartmentId };
            }
            else
            {
                dbItem = item;
            }
            CompanyDTO result = _mapper.Map<CompanyDTO>(dbItem);

            return result;
        }
        catch (System.Exception)
        {
            throw;
        }
    }

    [AuthorizeRoles("MasterdataWrite")]
    [HttpPut("{id}")]
    public async Task<ActionResult> PutItem(int id, CompanyDTO companyDTO)
    {
        // One transaction covers the raw SQL statements and both SaveChangesAsync calls. Each
        // early return and each exception disposes it without Commit, which rolls everything back.
        using var ta = _ctx.Database.BeginTransaction();
        try
        {
            // BEGIN Mandatory elements

            Log.Debug("Performing mandatory tests");
            // Both the route id and the body id must be 1.
            if (id != 1 || companyDTO.Id != 1) 
            {
                Log.Error("Validation failed for company: {validationErrMsg}", $"ids dont match: 1 / {companyDTO.Id}");
                return BadRequest();
            }
            // A user with a department may only write data for that department. A null
            // DepartmentId means no restriction.
            if (_ctx.DepartmentId != null && _ctx.DepartmentId != companyDTO.DepartmentId)
            {
                Log.Error("Denied: User {user} with dept id {userDepartment} updating data for dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, companyDTO.DepartmentId);
                return Forbid();
            }

            if (!ValidationHelper.TryValidate(new CompanyDTOValidator(), companyDTO, out var validationErrors))
            {
                Log.Error("Validation failed for conpany item: {validationErrMsg}", validationErrors);
                return BadRequest();
            }

            // This query is tracked (no AsNoTracking), so the mapped changes and the attachment
            // states set below are written by SaveChangesAsync.
            var companyDB = await _ctx.Company
                .Include(x => x.CompaniesFileEntries).ThenInclude(x => x.FileEntry)
                .Where(x => x.Id == companyDTO.Id)
                .FirstOrDefaultAsync();

            // Second department check against the stored row: the DTO's department alone could be
            // changed by the caller. When no row exists, the first check above already binds the
            // new record to the user's department.
            if (companyDB != null && _ctx.DepartmentId != null && _ctx.DepartmentId != companyDB.DepartmentId)
            {
                Log.Error("Denied: User {user} with dept id {userDepartment} updating data from dept id {dataDepartment}", _ctx.UserIdent, _ctx.DepartmentId, companyDTO.DepartmentId);
                return Forbid();
            }

            // END Mandatory elements

            if (companyDB == null)
            {
                Log.Debug("Inserting company");
                companyDB = _mapper.Map<Company>(companyDTO);
                companyDB.Version = _ctx.DataVersion;
                // IDENTITY_INSERT lets the explicit Id 1 be inserted. The open transaction keeps
                // one connection, so the setting still holds when the later SaveChangesAsync runs
                // the INSERT.
                await _ctx.Database.ExecuteSqlInterpolatedAsync($"SET IDENTITY_INSERT [Company] ON");
                _ctx.Company.Add(companyDB);
                if (!UpsertAttachments(companyDTO, companyDB)) return BadRequest();
            }
            else
            {
                Log.Debug("Updating company");
                _mapper.Map(companyDTO, companyDB);

                // The entity was loaded without its category links, so the old links are deleted
                // directly in the database.
                await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                        DELETE FROM CompaniesCategories WHERE CompanyId={id}; 
                    ");
                if (!UpsertAttachments(companyDTO, companyDB)) return BadRequest();
                // This save assigns real ids to newly added attachments. For example, a new upload
                // arrives with FileEntryId 0 and might become 57 here. DeleteStaleAttachments then
                // finds 57 in the same DTO list and does not treat it as stale.
                await _ctx.SaveChangesAsync();
                await DeleteStaleAttachments(companyDTO.Id, companyDTO.CompaniesFileEntries);
            }

            // For an insert this writes the company and its attachments. For an update it writes
            // the deletions and counter changes queued by DeleteStaleAttachments.
            await _ctx.SaveChangesAsync();
            Log.Debug("Updated company");
            // This runs after saving because the SQL reads CompaniesCategories from the database,
            // not from the tracked entities.
            await GenerateIncludedAreas(id);
            Log.Debug("Updated included areas");
            ta.Commit();
            foreach (var fileEntry in _fileEntriesToDeleteAfterCommit) _fileService.Delete(fileEntry);
            Log.Debug("After commit");

            return NoContent();
        }
        catch (System.Exception)
        {
            throw;
        }
    }

    [AuthorizeRoles("MasterdataRead")]
    [HttpGet("Categories")]
    public async Task<ActionResult<List<Category>>> GetAllCategories()
    {
        try
        {
            // Returns only categories flagged for companies in the current data version, with
            // their glossary loaded.
            var result = await _ctx.Categories.Include(x => x.Glossary).Where(x => x.ForCompanies == true && x.Version == _ctx.DataVersion).AsNoTracking().ToListAsync();
            return Ok(result);
        }
        catch (System.Exception)
        {
            throw;
        }
    }

    #endregion

    #region "Catalog Data"

    [AuthorizeRoles("PayingOfficesRead")]
    [HttpGet("CatalogAreas")]
    public async Task<ActionResult<List<IncludedAreaDTO>>> GetAllCatalogAreas()
    {
        try
        {
            // The scope ids are loaded first, and the list is then used in Contains, which becomes
            // an IN filter on Areas.Scope.
            var scopes = await _ctx.AreaScopes.Where(s => s.TesteeScope == TesteeScope.organisation && s.HasDerivedAreas).Select(s => s.Id).ToListAsync();
            var areas = await _ctx.Areas.AsNoTracking()
                .Where(x => scopes.Contains(x.Scope) && x.Version == _ctx.DataVersion)
                .ToListAsync();
            List<IncludedAreaDTO> result = _mapper.Map<List<IncludedAreaDTO>>(areas);
            return Ok(result);
        }
        catch (System.Exception)
        {
            throw;
        }
    }

    #endregion

    #region Helper
    
    /// <summary>
    /// Handles each DTO attachment in one of three ways. A link already on the company only gets
    /// its description updated. A new file entry (Id below 1) is attached, moved out of incoming
    /// storage and given usage counter 1. Any other entry refers to an existing file entry not
    /// linked to this company, so the method returns false, PutItem answers BadRequest and the
    /// transaction rolls back.
    /// </summary>
    private bool UpsertAttachments(CompanyDTO companyDTO, Company company)
    {
        foreach (var entry in companyDTO.CompaniesFileEntries)
        {
            // FileEntryId 0 marks an attachment that has not been saved yet, so the lookup is
            // skipped. The match also requires the CompanyId sent in the DTO.
            CompaniesFileEntries? existingCompanyFileEntryEntry = entry.FileEntryId == 0 ? null : company.CompaniesFileEntries.FirstOrDefault(x => x.FileEntryId == entry.FileEntryId && x.CompanyId == entry.CompanyId);
            if (existingCompanyFileEntryEntry != null)
            {
                existingCompanyFileEntryEntry.FileEntry.Description = entry.FileEntry.Description;
                _ctx.Entry(existingCompanyFileEntryEntry.FileEntry).State = EntityState.Modified;
            }
            else if (entry.FileEntry.Id < 1)
            {
                entry.Company = company;
                company.CompaniesFileEntries.Add(entry);
                _ctx.Entry(entry.FileEntry).State = EntityState.Added;

                (entry.FileEntry.StorageLocation, entry.FileEntry.Variant1StorageLocation) = _fileService.MoveFileFromIncoming("Companies", company.Id, entry.FileEntry.StorageLocation!, entry.FileEntry.IsImage());
                entry.FileEntry.Variant2StorageLocation = null;

                entry.FileEntry.UsageCounter = 1;
                _ctx.Entry(entry).State = EntityState.Added;
            }
            else
            {
                Log.Error("Denied: company {Id} referencing file entry {FileEntryId}", company.Id, entry.FileEntry.Id);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Removes every stored link whose FileEntryId is not in the new list. The file entry behind it
    /// is deleted if it is used only once, otherwise it is kept with a lower counter. For example,
    /// counter 3 becomes 2 and the entry stays, while counter 1 deletes the row and queues its file
    /// for deletion after the commit.
    /// </summary>
    private async Task DeleteStaleAttachments(int companyId, List<CompaniesFileEntries> newFileEntries)
    {
        List<int> usedFileEntryIds = newFileEntries.Select(x => x.FileEntryId).ToList();
        var companyFileEntriesEntries = await _ctx.CompaniesFileEntries.Where(x => x.CompanyId == companyId).Include(x => x.FileEntry).ToListAsync();
        foreach (var entry in companyFileEntriesEntries)
        {
            if (!usedFileEntryIds.Contains(entry.FileEntryId))
            {
                if (entry.FileEntry.UsageCounter <= 1)
                {
                    _fileEntriesToDeleteAfterCommit.Add(entry.FileEntry);
                    _ctx.Entry(entry.FileEntry).State = EntityState.Deleted;
                }
                else
                {
                    entry.FileEntry.UsageCounter--;
                    _ctx.Entry(entry.FileEntry).State = EntityState.Modified;
                }
                _ctx.Entry(entry).State = EntityState.Deleted;
            }
        }
    }

    /// <summary>
    /// Rebuilds the company's included areas from scratch: all existing rows are deleted, then two
    /// sets are inserted. The first holds areas linked to the company's categories. The second
    /// holds areas that have no category of the same version, which apply regardless of category.
    /// Both are limited to organisation scopes with derived areas and the current data version.
    /// UNION removes duplicates, so an area reached through two categories is inserted once.
    /// </summary>
    private async Task GenerateIncludedAreas(int companyId)
    {
        await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                    DELETE 
                    FROM   CompaniesAreas
                    WHERE  CompanyId = {companyId}
                ");

        await _ctx.Database.ExecuteSqlInterpolatedAsync($@"
                    INSERT INTO CompaniesAreas
                        (CompanyId, AreaId, AreaSort, AreaDescription)
                    SELECT {companyId}, Areas.Id, Areas.Sort, Areas.Description    -- alle bereiche, die durch kategorien des unternehmens gezogen werden
                    FROM   Areas 
                    INNER  JOIN Categories ON Categories.AreaId = Areas.Id
                    INNER  JOIN CompaniesCategories ON CompaniesCategories.CategoryId = Categories.Id
                    WHERE  Areas.Scope IN (SELECT Id FROM AreaScopes WHERE TesteeScope = {"organisation"} AND HasDerivedAreas = 1)
                    AND    Areas.Version = {_ctx.DataVersion}
                    AND    CompaniesCategories.CompanyId = {companyId}
                    UNION
                    SELECT {companyId}, Areas.Id, Areas.Sort, Areas.Description    -- alle bereiche, die keine einschränkung durch kategorien haben
                    FROM   Areas
                    WHERE  NOT EXISTS (SELECT '*' FROM Categories WHERE Categories.AreaId = Areas.Id AND Categories.Version = Areas.Version)
                    AND    Areas.Scope IN (SELECT Id FROM AreaScopes WHERE TesteeScope = {"organisation"} AND HasDerivedAreas = 1)
                    AND    Areas.Version = {_ctx.DataVersion}
                ");
    }
    
    #endregion
}
