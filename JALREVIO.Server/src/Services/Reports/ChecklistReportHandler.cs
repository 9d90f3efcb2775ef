/*
 * Builds a checklist PDF from a Telerik report in one of two layouts. GenerateReportAsync loads
 * the checklist with its related rows through GetCheckpointData, binds the checkpoints to the
 * report and the members to the "tblMembers" table, and, only for "ChecklistReport", binds image
 * attachments from GetChecklistImages to "lstImages". It writes the chosen file name back into the
 * ReportContext, so callers read ReportContext.FileName after the call returns. ReportContext
 * carries both the request inputs and that output.
 */
using JALREVIO.Server.Data;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Serilog;
using Telerik.Reporting;

namespace JALREVIO.Server.Services.Reports;

public class ChecklistReportHandler(ApplicationDbContext ctx, IWebHostEnvironment env, AutoMapper.IMapper mapper, IConfiguration config)
	: BaseReportHandler(ctx, env, mapper, config)
{
	public override bool SupportsReport(string reportName) =>
		reportName == "ChecklistReport" || reportName == "ChecklistEdit";

	public override async Task<byte[]> GenerateReportAsync(ReportContext context)
	{
		var checklistData = await GetCheckpointData(context.PrimaryId);
		// An unknown ID is logged as a warning and then surfaces as a KeyNotFoundException rather
		// than an empty report.
		if (checklistData == null)
		{
			Log.Warning("Checklist not found: {Id}", context.PrimaryId);
			throw new KeyNotFoundException($"Checklist {context.PrimaryId} not found");
		}

		var report = GetUnpackedReport(context.ReportName);
		SetCommonReportParameters(report);
		// The checkpoints arrive already ordered by area sort and then by number, so the report
		// rows follow that order.
		report.DataSource = checklistData.Checkpoints;

		//Members
		var pnlData = (report.Items.Find("tblMembers", true)[0] as Table) ?? throw new InvalidOperationException($"Fehler im Report {context.ReportName}: Fehlende Tabelle.");
		pnlData.DataSource = checklistData.Members;

		// Only this branch touches context.FileService, which GetChecklistImages uses without a
		// null check, so it must be set for "ChecklistReport"; "ChecklistEdit" skips the image
		// query.
		if (context.ReportName == "ChecklistReport")
		{
			var images = await GetChecklistImages(context.PrimaryId, context.FileService);
			var lstImages = (report.Items.Find("lstImages", true)[0] as Telerik.Reporting.List) ?? throw new InvalidOperationException($"Fehler im Report {context.ReportName}: Fehlende Liste.");
			lstImages.DataSource = images;
			// For checklist number 17 this yields "Ergebnisbericht_17"; the edit layout gives
			// "Erfassungsbogen_17".
			context.FileName = "Ergebnisbericht_" + checklistData.No;
		}
		else
		{
			context.FileName = "Erfassungsbogen_" + checklistData.No;
		}

		string subject = $"{context.FileName} für Beurteilung Nr. {checklistData.No}";
		return RenderReportToPdf(report, subject, context.AuthorName ?? "Unbekannt");
	}

	private async Task<JALREVIO.Shared.DTOs.ChecklistRTO?> GetCheckpointData(int id)
	{		
		// Members are included twice so that both Person and MemberRole load; Area is needed for
		// the sort below, and SingleOrDefaultAsync throws if the filter ever matches more than one
		// row.
		var entity = await _ctx.Checklists
			.Where(x => x.Id == id)
			.Include(x => x.Department)
			.Include(x => x.Location)
			.Include(x => x.Responsible)
			.Include(x => x.PayingOffice)
			.Include(x => x.ChecklistsMembers)
				.ThenInclude(x => x.Person)
			.Include(x => x.ChecklistsMembers)
				.ThenInclude(x => x.MemberRole)
			.Include(x => x.Checkpoints)
				.ThenInclude(x => x.Area)
			.AsNoTracking()
			.SingleOrDefaultAsync();

		if (entity == null)
			return null;

		var dto = _mapper.Map<JALREVIO.Shared.DTOs.ChecklistRTO>(entity);

		//Auswertung nach "Area.Sort" sortieren
		var orderedCheckpoints = new List<JALREVIO.Shared.DTOs.CheckpointRTO>();
		orderedCheckpoints.AddRange(dto.Checkpoints.OrderBy(x => x.Area.Sort).ThenBy(x => x.No));
		dto.Checkpoints = orderedCheckpoints;

		return dto;
	}

	private async Task<List<AttachmentDTO>> GetChecklistImages(int id, FileService fileService)
	{
		// The interpolated id becomes a SQL parameter; Idx is a zero-based position in sort order,
		// numbered before the image filter below, so gaps can appear: with three files where the
		// second is not an image, the Idx values 0 and 2 remain.
		var items = await _ctx.Database.SqlQuery<AttachmentDTO>($@"SELECT CAST(ROW_NUMBER() OVER(ORDER BY FileEntries.Sort) - 1 AS int) AS [Idx], 
       FileEntries.Id, Checkpoints.Id AS ParentId, 
       FileEntries.Sort, FileEntries.StorageLocation, FileEntries.Variant1StorageLocation, FileEntries.Variant2StorageLocation,
       FileEntries.Description, FileEntries.FileType
FROM   Checkpoints 
INNER  JOIN CheckpointsFileEntries ON CheckpointsFileEntries.CheckpointId = Checkpoints.Id
INNER  JOIN FileEntries ON FileEntries.Id = CheckpointsFileEntries.FileEntryId
WHERE  Checkpoints.ChecklistId = {id}
ORDER  BY FileEntries.Sort").ToListAsync();

		items = items.Where(x => x.IsImage()).ToList();
		foreach (var item in items)
		{
			// Only entries without a Variant1 path go through PrepareImageForReport before their
			// paths are resolved.
			if (string.IsNullOrWhiteSpace(item.Variant1StorageLocation))
				PrepareImageForReport(item, fileService);

			// Stored relative locations are replaced with absolute file names so the report engine
			// can open the images.
			item.StorageLocation = fileService.GetAbsoluteFilename(item.StorageLocation);
			item.Variant1StorageLocation = fileService.GetAbsoluteFilename(item.Variant1StorageLocation);
		}

		return items;
	}

}

/// <summary>
/// Handlers fill FileName themselves; the remaining properties are inputs.
/// </summary>
public class ReportContext
{
	public required string ReportName { get; init; }
	public string? FileName { get; set; }
	public required int PrimaryId { get; init; }
	public string? Origin { get; init; }
	public required string AuthorName { get; init; }
	public string? TenantDescription { get; init; }
	public FileService? FileService { get; init; }
}
