/*
 * Builds the defect-list PDF for one checklist. Origin decides how PrimaryId is read: as a
 * checklist id directly, or as a location or company id whose most recent checklist is looked up.
 * The checklist and its defects are then loaded and mapped to report objects, and the title and
 * parameters are filled in. Origin also sets the download name, which is written back into the
 * caller's ReportContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using AutoMapper;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using Serilog;

using JALREVIO.Server.Data;
using JALREVIO.Server.Helpers;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.DTOs;

namespace JALREVIO.Server.Services.Reports;

public class ChecklistDefectsReportHandler : BaseReportHandler
{
    public ChecklistDefectsReportHandler(
        ApplicationDbContext ctx,
        IWebHostEnvironment env,
        IMapper mapper,
        IConfiguration config)
        : base(ctx, env, mapper, config)
    {
    }

    public override bool SupportsReport(string reportName) => reportName == "ChecklistDefects";

    public override async Task<byte[]> GenerateReportAsync(ReportContext context)
    {
        // Origin is checked before any database access, so a missing origin fails without queries.
        if (string.IsNullOrEmpty(context.Origin))
        {
            throw new ArgumentException("ChecklistDefects report requires Origin");
        }

        // Origin is switched on here and again below; a new origin has to be added in both places
        // or it throws.
        var checklistId = await ResolveChecklistId(context.Origin, context.PrimaryId);

        var data = await GetChecklistDefects(checklistId);
        // Null here means only that the checklist row is missing; a location or company without a
        // last checklist has already thrown inside ResolveChecklistId.
        if (data is null)
        {
            Log.Warning("Checklist with defects not found: {Id}", checklistId);
            throw new KeyNotFoundException($"Checklist {checklistId} not found");
        }

        var report = GetUnpackedReport(context.ReportName);

        // Set common parameters
        SetCommonReportParameters(report, context.TenantDescription);

        string title;
        switch (context.Origin)
        {
            case "checklist":
                title = $"Mängelliste für Beurteilung {data.No}";
                // Only this case puts the number in the file name; for example, No 17 gives
                // "Mängelliste_GBU_17". The other origins use fixed names.
                context.FileName = $"Mängelliste_GBU_{data.No}";
                break;
            case "building":
                title = $"Mängelliste aus aktueller GBU zu Gebäude {data.TesteeDescription}";
                context.FileName = $"Mängelliste_Gebäude";
                break;
            case "payingoffice":
                title = $"Mängelliste aus aktueller GBU zu Geschäftsstelle {data.TesteeDescription}";
                context.FileName = $"Mängelliste_Geschäftsstelle";
                break;
            case "organisation":
                title = $"Mängelliste aus aktueller GBU zu Unternehmen {data.TesteeDescription}";
                context.FileName = $"Mängelliste_Unternehmen";
                break;
            default:
                throw new ArgumentException($"Invalid origin: {context.Origin}");
        }

        // Each mapped defect becomes one report row; with no defects the list is empty and the PDF
        // is still rendered.
        report.DataSource = data.Defects;
        report.ReportParameters["reportTitle"].Value = title;

        // Set specific parameters
        report.ReportParameters["ChecklistNo"].Value = data.No;
        report.ReportParameters["ScopeDescription"].Value = _ctx.GetScopeDescription(data.Scope);
        // Null text fields become empty strings so the report parameters never receive null;
        // TargetDate is passed on unchanged.
        report.ReportParameters["DepartmentDescription"].Value = data.DepartmentDescription ?? string.Empty;
        report.ReportParameters["SubdivisionDescription"].Value = data.SubdivisionDescription ?? string.Empty;
        report.ReportParameters["TesteeDescription"].Value = data.TesteeDescription ?? string.Empty;
        report.ReportParameters["TesteeAddress"].Value = data.TesteeAddress ?? string.Empty;
        report.ReportParameters["TargetDate"].Value = data.TargetDate;
        report.ReportParameters["ResponsibleDescription"].Value = data.ResponsibleDescription ?? string.Empty;
        report.ReportParameters["ChecklistRemark"].Value = data.Remark ?? string.Empty;

        return RenderReportToPdf(report, title, context.AuthorName);
    }

    /// <summary>
    /// Resolve checklist ID from origin type and id parameter
    /// </summary>
    private async Task<int> ResolveChecklistId(string origin, int id)
    {
        // A "checklist" id is taken as given; whether that checklist exists is checked later by
        // GetChecklistDefects.
        return origin switch
        {
            "checklist" => id,
            "building" => await GetLastChecklistForLocation(id),
            "payingoffice" => await GetLastChecklistForPayingOffice(id),
            "organisation" => await GetLastChecklistForCompany(id),
            _ => throw new ArgumentException($"Invalid origin: {origin}")
        };
    }

    private async Task<int> GetLastChecklistForLocation(int locationId)
    {
        var location = await _ctx.Locations.FindAsync(locationId);
        // A missing location and a location with no last checklist both end in the same
        // KeyNotFoundException.
        if (location?.LastChecklistId is null)
        {
            throw new KeyNotFoundException($"No checklist found for location {locationId}");
        }
        return location.LastChecklistId.Value;
    }

    /// <summary>
    /// Paying offices are read from the Locations table, using that row's separate
    /// PayingOfficeLastChecklistId.
    /// </summary>
    private async Task<int> GetLastChecklistForPayingOffice(int locationId)
    {
        var location = await _ctx.Locations.FindAsync(locationId);
        if (location?.PayingOfficeLastChecklistId is null)
        {
            throw new KeyNotFoundException($"No paying office checklist found for location {locationId}");
        }
        return location.PayingOfficeLastChecklistId.Value;
    }

    private async Task<int> GetLastChecklistForCompany(int companyId)
    {
        var company = await _ctx.Company.FindAsync(companyId);
        if (company?.LastChecklistId is null)
        {
            throw new KeyNotFoundException($"No checklist found for company {companyId}");
        }
        return company.LastChecklistId.Value;
    }

    private async Task<ChecklistDefectsRTO> GetChecklistDefects(int id)
    {
        // Read-only loads without tracking; Responsible is included so the mapper can fill the
        // responsible description.
        var checklistDB = await _ctx.Checklists
            .AsNoTracking()
            .Include(x => x.Responsible)
            .Where(x => x.Id == id)
            .FirstOrDefaultAsync();

        if (checklistDB is null)
        {
            return null;
        }

        // Defects are found through their checkpoint's ChecklistId, and the includes load every
        // navigation the DefectRTO mapping reads.
        var defectsDB = await _ctx.Defects
            .AsNoTracking()
            .Include(x => x.Checkpoint).ThenInclude(x => x.Checklist).ThenInclude(x => x.Subdivision)
            .Include(x => x.Department)
            .Include(x => x.Location)
            .Include(x => x.Measure).ThenInclude(x => x.Effectiveness)
            .Where(x => x.Checkpoint.ChecklistId == id)
            .ToListAsync();

        var data = _mapper.Map<ChecklistDefectsRTO>(checklistDB);
        var defects = _mapper.Map<List<DefectRTO>>(defectsDB);
        // Defects are mapped separately and assigned after the checklist mapping, so this list
        // replaces anything the first mapping put there.
        data.Defects = defects;
        return data;
    }
}
