/*
 * Serves a read-only HTTP endpoint that returns defects as DTOs, each with its checkpoint,
 * checklist and subdivision chain, department, location, paying office, measure with its
 * responsible party, and file attachments. Access needs the defects-read role. The injected
 * database context loads the entities, which are sorted in memory before the mapper converts them.
 */
using AutoMapper;
using JALREVIO.Client.Helpers;
using JALREVIO.Server.Data;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using SkiaSharp;

namespace JALREVIO.Server.Controllers;

[AuthorizeRoles(Roles.DefectsRead)]
[Route("api/[controller]")]
[ApiController]
public class DefectsController : ControllerBase
{
    private readonly ApplicationDbContext _ctx;
    private readonly IMapper _mapper;

    public DefectsController(ApplicationDbContext context, IMapper mapper)
    {
        _ctx = context;
        _mapper = mapper;
    }

    [AuthorizeRoles(Roles.DefectsRead)]
    [HttpGet]
    public async Task<ActionResult<List<DefectDTO>>> GetDefects()
    {
        try
        {
            // Eager includes pull every related row in one query. AsNoTracking skips change
            // tracking, because the entities are only read and later reordered in memory, never
            // saved.
            var result = await _ctx.Defects
                .Include(x => x.Checkpoint).ThenInclude(x => x.Checklist).ThenInclude(x => x.Subdivision)
                .Include(x => x.Department)
                .Include(x => x.Location)
                .Include(x => x.PayingOffice)
                .Include(x => x.DefectsFileEntries).ThenInclude(x => x.FileEntry)
                .Include(x => x.Measure).ThenInclude(x => x.Responsible)
                .AsNoTracking()
                .ToListAsync();

            // Sorted in memory after loading, newest number first.
            result = result.OrderByDescending(x => x.No).ToList();

            // Attachments are ordered by their file's Sort value so mapped DTOs list files in a
            // stable order.
            foreach (var defect in result)
                defect.DefectsFileEntries = defect.DefectsFileEntries.OrderBy(x => x.FileEntry.Sort).ToList();

            var mapped = _mapper.Map<List<DefectDTO>>(result);
            return Ok(mapped);
        }
        catch (Exception)
        {
            throw;
        }
    }
}
