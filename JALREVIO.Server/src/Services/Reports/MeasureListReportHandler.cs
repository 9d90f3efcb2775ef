/*
 * Renders a list of measures as a PDF, where the report name picks the open or the finished set
 * along with the title and file name. Open measures are those in state Initial or Responsible and
 * carry their current responsible and executor, while finished ones are in state Defined or
 * Effective. Both queries load untracked entities, impose no ordering, and map them to MeasureRTO
 * before binding.
 */
using JALREVIO.Server.Data;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace JALREVIO.Server.Services.Reports;

public class MeasureListReportHandler(ApplicationDbContext ctx, IWebHostEnvironment env, AutoMapper.IMapper mapper, IConfiguration config)
	: BaseReportHandler(ctx, env, mapper, config)
{
	public override bool SupportsReport(string reportName) =>
		reportName == "OpenMeasureList" || reportName == "FinishedMeasureList";

	public override async Task<byte[]> GenerateReportAsync(ReportContext context)
	{
		// Any supported name other than "OpenMeasureList", that is "FinishedMeasureList", falls
		// through to the finished list.
		bool isOpenList = context.ReportName == "OpenMeasureList";

		List<MeasureRTO> data = isOpenList ? await GetOpenMeasures() : await GetFinishedMeasures();
		string title = isOpenList ? "Liste offener Maßnahmen nach Risiko" : "Liste erledigter Maßnahmen";

		var report = GetUnpackedReport(context.ReportName);
		SetCommonReportParameters(report);

		report.DataSource = data;
		// The report definition must declare a "reportTitle" parameter for this assignment.
		report.ReportParameters["reportTitle"].Value = title;

		// The open list gets the file name "Maßnahmeliste (offen)" and the subject "Maßnahmeliste
		// (offen) Liste offener Maßnahmen nach Risiko".
		context.FileName = $"Maßnahmeliste ({(isOpenList ? "offen" : "erledigt")})";
		string subject = $"{context.FileName} {title}";
		return RenderReportToPdf(report, subject, context.AuthorName);
	}

	/// <summary>
	/// Initial and Responsible are the states treated as still open here.
	/// </summary>
	private async Task<List<MeasureRTO>> GetOpenMeasures()
	{
		var entities = await _ctx.Measures
			.Where(x => x.State == MeasureState.Initial || x.State == MeasureState.Responsible)
			.Include(x => x.Responsible)
			.Include(x => x.Executor)
			.Include(x => x.Location)
			.Include(x => x.PayingOffice)
			.Include(x => x.Effectiveness)
			.AsNoTracking()
			.ToListAsync();

		return _mapper.Map<List<MeasureRTO>>(entities);
	}

	private async Task<List<MeasureRTO>> GetFinishedMeasures()
	{
		// Checked measures are listed together with finished ones; this list loads the
		// responsible and executor recorded at completion instead of the current ones.
		var entities = await _ctx.Measures
			.Where(x => x.State == MeasureState.Defined || x.State == MeasureState.Effective)
			.Include(x => x.FinishedResponsible)
			.Include(x => x.FinishedExecutor)
			.Include(x => x.Location)
			.Include(x => x.PayingOffice)
			.Include(x => x.Effectiveness)
			.AsNoTracking()
			.ToListAsync();

		return _mapper.Map<List<MeasureRTO>>(entities);
	}
}
