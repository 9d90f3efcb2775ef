/*
 * Tests defects, measures, effectiveness checks and Excel exports by driving the running program
 * through the client repositories, over HttpClients that Catalogue.Http signs in with chosen
 * roles. Data flows along one chain: DefectsOf closes a checklist to produce defects, NewMeasure
 * turns picked defects into a measure, ClosedMeasures closes such measures, and NewCheck puts
 * closed measures under an effectiveness check. In each step, setting Selected on an item is how
 * the server learns which items belong. Because the host is shared across the class, each test
 * seeds its own catalogue and filters every listing by that catalogue's testee description.
 */
using System.Net;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using JALREVIO.Shared.Others;
using Microsoft.EntityFrameworkCore;

namespace JALREVIO.Tests;

/// <summary>
/// Defects, measures, effectiveness checks and Excel exports through the client's own
/// repositories over the running program. Defects come from closing a checklist, as in the program.
/// </summary>
[Collection(nameof(InspectionTests))]
public class MeasureTests(InspectionHost host) : IClassFixture<InspectionHost>
{
	/// <summary>Closes a checklist over area A with both checkpoints failed; returns its two defects.</summary>
	private async Task<List<DefectDTO>> DefectsOf(Catalogue cat)
	{
		// These three roles are exactly what is needed to create, fill and close the checklist and
		// then read the defects it produced.
		var http = await Catalogue.Http(host, UserRoles.ChecklistsRead, UserRoles.ChecklistsWrite, UserRoles.DefectsRead);
		var checklists = new ChecklistsRepo(http);
		await checklists.Create(cat.NewChecklist(cat.AreaA));
		// GetList returns every checklist on the host, so the new one is found by its testee;
		// Single throws if none or several match.
		var id = (await checklists.GetList()).Single(x => x.TesteeDescription == cat.Testee).Id;
		var work = await checklists.GetCheckpoints(id);
		// Failing every checkpoint means the close yields one defect per checkpoint; the notes
		// give each defect a text that can be told apart by its number.
		work.Checkpoints.ForEach(x => { x.Response = ResponseType.Fail; x.Notes = $"Mangel {x.No}"; });
		// The responses must be stored before Close, or the close would see no failed checkpoints.
		await checklists.UpdateCheckpoints(work);
		await checklists.Close(id);
		// Sorted by checkpoint number so callers can rely on the order, e.g. that the first defect
		// is checkpoint 1.1.
		return [.. (await new DefectsRepo(http).GetAll()).Where(x => x.TesteeDescription == cat.Testee).OrderBy(x => x.CheckpointNo)];
	}

	/// <summary>What the create page sends for the defects picked on the defect list.</summary>
	internal static MeasureDTO NewMeasure(Catalogue cat, List<DefectDTO> picked)
	{
		// Selected marks the defects the measure covers. The caller's own objects are changed, not
		// copies.
		picked.ForEach(x => x.Selected = true);
		return new MeasureDTO
		{
			Measurement = "Fluchtwege freiräumen", TargetDate = DateTime.Today.AddDays(14), Scope = cat.ScopeId,
			TesteeDescription = cat.Testee, ResponsibleId = cat.PersonId, DefectDTOs = picked
		};
	}

	/// <summary>
	/// A fresh repository over a client holding the measure read and write roles.
	/// </summary>
	private async Task<MeasuresRepo> Measures() => new(await Catalogue.Http(host, UserRoles.MeasuresRead, UserRoles.MeasuresWrite));

	[Fact]
	public async Task Defects_are_listed_for_the_users_department_only()
	{
		// Two departments are written straight to the database; their ids are only known after
		// SaveChanges.
		var (d1, d2) = await host.WithDb(async (db, _) =>
		{
			Department a = new() { Description = "Nord" }, b = new() { Description = "Süd" };
			db.Departments.AddRange(a, b);
			await db.SaveChangesAsync();
			return (a.Id, b.Id);
		});
		// One catalogue is seeded per department, so each department gets its own pair of defects.
		var (north, south) = (await Catalogue.Seed(host, d1), await Catalogue.Seed(host, d2));
		await DefectsOf(north);
		await DefectsOf(south);

		// The first client is given no department and sees the south defects as well; the second
		// is bound to department d1.
		var all = await new DefectsRepo(await Catalogue.Http(host, UserRoles.DefectsRead)).GetAll();
		var own = await new DefectsRepo(await Catalogue.Http(host, d1, UserRoles.DefectsRead)).GetAll();
		Assert.Equal(2, all.Count(x => x.TesteeDescription == south.Testee));
		Assert.Equal(2, own.Count(x => x.TesteeDescription == north.Testee));
		// Every defect the d1 user sees belongs to d1, and freshly created defects are in state
		// New.
		Assert.All(own, x => Assert.Equal(d1, x.DepartmentId));
		Assert.All(own, x => Assert.Equal(DefectState.New, x.State));

		// Without DefectsRead: 403.
		var denied = await Assert.ThrowsAsync<HttpRequestException>(async () => await new DefectsRepo(await Catalogue.Http(host, UserRoles.MeasuresRead)).GetAll());
		// A user with MeasuresRead but without DefectsRead is turned away by the defects endpoint.
		Assert.Equal(HttpStatusCode.Forbidden, denied.StatusCode);
	}

	[Fact]
	public async Task Measure_is_created_from_defects_listed_edited_and_deleted()
	{
		var cat = await Catalogue.Seed(host);
		var repo = await Measures();
		var created = NewMeasure(cat, await DefectsOf(cat));
		// The file is uploaded first. The storage details it returns are then copied into the
		// measure's file entry, as the page does.
		var upload = await new FileRepo(await Catalogue.Http(host, UserRoles.MeasuresRead, UserRoles.MeasuresWrite)).SendFile(new TestFile("Foto.pdf", "application/pdf", [1, 2, 3]));
		created.MeasuresFileEntries = [new MeasuresFileEntries { FileEntry = new FileEntry { DisplayFilename = upload.DisplayFilename, StorageLocation = upload.StorageLocation, FileType = upload.FileType } }];
		await repo.Create(created);

		var listed = Assert.Single(await repo.GetAll(), x => x.TesteeDescription == cat.Testee);
		// Measures are numbered with the MSN- prefix.
		Assert.StartsWith("MSN-", listed.No);
		var measure = await repo.GetById(listed.Id);
		Assert.Equal(2, measure.DefectDTOs.Count);
		// The new measure's attachment lies in the measure's own folder.
		var attachment = Assert.Single(measure.MeasuresFileEntries).FileEntry;
		// The id is padded to ten digits, so id 42 gives a folder named ID0000000042 under
		// Measures.
		Assert.StartsWith(Path.Combine("Measures", $"ID{listed.Id:0000000000}"), attachment.StorageLocation);
		measure.Remark = "mit Hausmeister abgestimmt";
		// The defects are ticked again before the update, because an unticked defect would be
		// dropped from the measure (see the state test below).
		measure.DefectDTOs.ForEach(x => x.Selected = true);
		await repo.Update(measure);
		Assert.Equal("mit Hausmeister abgestimmt", (await repo.GetById(listed.Id)).Remark);

		await repo.Delete(listed.Id);
		// Deletion removes the measure from the list, and the check below shows its file entry is
		// deleted too.
		Assert.DoesNotContain(await repo.GetAll(), x => x.Id == listed.Id);
		// Its attachment, used by no one else, goes with it.
		Assert.False(await host.WithDb((db, _) => db.FileEntries.AnyAsync(x => x.Id == attachment.Id)));

		// Without a description of the measure the validator refuses it.
		var empty = NewMeasure(cat, []);
		// A measure with an empty description and no defects is refused with 400.
		empty.Measurement = "";
		Assert.Equal(HttpStatusCode.BadRequest, (await Assert.ThrowsAsync<HttpRequestException>(() => repo.Create(empty))).StatusCode);
	}

	[Fact]
	public async Task Defect_and_measure_states_follow_create_edit_close_and_delete()
	{
		var cat = await Catalogue.Seed(host);
		var repo = await Measures();
		var defects = new DefectsRepo(await Catalogue.Http(host, UserRoles.DefectsRead));
		// Joins the states of this catalogue's defects in checkpoint order, e.g. "Measure New"
		// once the second defect has been released.
		async Task<string> States() => string.Join(" ", (await defects.GetAll()).Where(x => x.TesteeDescription == cat.Testee).OrderBy(x => x.CheckpointNo).Select(x => x.State));

		var created = NewMeasure(cat, await DefectsOf(cat));
		// With an executor set, the new measure starts in state Responsible.
		created.ExecutorId = cat.PersonId;
		await repo.Create(created);
		var measure = await repo.GetById((await repo.GetAll()).Single(x => x.TesteeDescription == cat.Testee).Id);
		Assert.Equal(MeasureState.Responsible, measure.State);
		Assert.Equal("Measure Measure", await States());

		// Edit: the second defect is unticked and goes back to New.
		measure.DefectDTOs.ForEach(x => x.Selected = x.CheckpointNo == "1.1");
		await repo.Update(measure);
		Assert.Equal("Measure New", await States());

		// Close: the measure is Defined, its defect Closed; the close dialog needs a date.
		Assert.Equal(HttpStatusCode.BadRequest, (await Assert.ThrowsAsync<HttpRequestException>(() => repo.Close(measure.Id, new MeasureCloseDTO()))).StatusCode);
		await repo.Close(measure.Id, new MeasureCloseDTO { FinishedDate = DateTime.Today, FinishedRemark = "erledigt", FinishedResponsibleId = cat.PersonId });
		measure = await repo.GetById(measure.Id);
		Assert.Equal((MeasureState.Defined, "erledigt"), (measure.State, measure.FinishedRemark));
		Assert.Equal("Closed New", await States());
		// Once a measure is closed, further updates are refused.
		Assert.Equal(HttpStatusCode.BadRequest, (await Assert.ThrowsAsync<HttpRequestException>(() => repo.Update(measure))).StatusCode);

		// Delete: a second measure over the remaining defect gives it back.
		await repo.Create(NewMeasure(cat, [.. (await defects.GetAll()).Where(x => x.TesteeDescription == cat.Testee && x.State == DefectState.New)]));
		var second = (await repo.GetAll()).Single(x => x.TesteeDescription == cat.Testee && x.State == MeasureState.Initial);
		Assert.Equal("Closed Measure", await States());
		await repo.Delete(second.Id);
		Assert.Equal("Closed New", await States());
	}

	/// <summary>Two closed measures of a fresh catalogue.</summary>
	private async Task<List<MeasureDTO>> ClosedMeasures(Catalogue cat, MeasuresRepo repo)
	{
		// One measure per defect, so the fresh catalogue ends up with two measures.
		foreach (var defect in await DefectsOf(cat))
			await repo.Create(NewMeasure(cat, [defect]));
		var measures = (await repo.GetAll()).Where(x => x.TesteeDescription == cat.Testee).ToList();
		foreach (var m in measures)
			await repo.Close(m.Id, new MeasureCloseDTO { FinishedDate = DateTime.Today });
		// Only closed measures not yet under a check are offered here. Ordering by Id lets tests
		// refer to closed[0] for the first one.
		return [.. (await repo.GetForEffectiveness()).Where(x => x.TesteeDescription == cat.Testee).OrderBy(x => x.Id)];
	}

	internal static EffectivenessDTO NewCheck(Catalogue cat, List<MeasureDTO> picked)
	{
		// The same Selected convention as NewMeasure, here marking the measures the check covers.
		picked.ForEach(x => x.Selected = true);
		return new EffectivenessDTO
		{
			FinishedDate = DateTime.Today, ResponsibleId = cat.PersonId, MeasuresScope = cat.ScopeId, MeasuresTesteeDescription = cat.Testee,
			MeasuresTesteeAddress = "Hauptstraße 1, 10115 Berlin", MeasuresSubdivisionDescription = "", MeasureDTOs = picked
		};
	}

	[Fact]
	public async Task Effectiveness_check_is_created_edited_with_a_resulting_measure_and_deleted()
	{
		var cat = await Catalogue.Seed(host);
		var measures = await Measures();
		var closed = await ClosedMeasures(cat, measures);
		var repo = new EffectivenessRepo(await Catalogue.Http(host, UserRoles.EffectivenessRead, UserRoles.EffectivenessWrite));

		await repo.Create(NewCheck(cat, closed));
		var check = await repo.GetById((await repo.GetAll()).Single(x => x.MeasuresTesteeDescription == cat.Testee).Id);
		Assert.StartsWith("WSK-", check.No);
		// Checks are numbered with the WSK- prefix and start in state New.
		Assert.Equal(EffectivenessState.New, check.State);

		// Not effective: the edit raises the follow-up measure.
		check.MeasureDTOs.ForEach(x => x.Selected = true);
		// Setting Defined together with a resulting measurement and a responsible person makes the
		// update create a follow-up measure.
		check.State = EffectivenessState.Defined;
		check.ResultingMeasurement = "Fluchtwegkennzeichnung erneuern";
		check.ResultingMeasureResponsibleId = cat.PersonId;
		await repo.Update(check);
		check = await repo.GetById(check.Id);
		var resulting = await measures.GetById(check.ResultingMeasure!.Id);
		// The follow-up measure starts in Initial and points back to the check through
		// CreatingEffectivenessId.
		Assert.Equal(("Fluchtwegkennzeichnung erneuern", MeasureState.Initial, check.Id), (resulting.Measurement, resulting.State, resulting.CreatingEffectivenessId));

		// Only a check in state New can be deleted.
		Assert.Equal(HttpStatusCode.BadRequest, (await Assert.ThrowsAsync<HttpRequestException>(() => repo.Delete(check.Id))).StatusCode);
		// A check with no measures is accepted on create, unlike on update. It stays in New and so
		// can be deleted.
		await repo.Create(NewCheck(cat, []));
		var second = (await repo.GetAll()).Single(x => x.MeasuresTesteeDescription == cat.Testee && x.State == EffectivenessState.New);
		await repo.Delete(second.Id);
		Assert.DoesNotContain(await repo.GetAll(), x => x.Id == second.Id);
	}

	[Fact]
	public async Task Effectiveness_check_marks_its_measures_effective_and_gives_them_back()
	{
		var cat = await Catalogue.Seed(host);
		var measures = await Measures();
		var closed = await ClosedMeasures(cat, measures);
		var repo = new EffectivenessRepo(await Catalogue.Http(host, UserRoles.EffectivenessRead, UserRoles.EffectivenessWrite));
		// Formats each closed measure, in the order of closed, as State:EffectivenessId. A missing
		// id prints as empty, e.g. "Effective:7 Defined:".
		async Task<string> States()
		{
			var all = await measures.GetAll();
			return string.Join(" ", closed.Select(m => all.Single(x => x.Id == m.Id)).Select(m => $"{m.State}:{m.EffectivenessId}"));
		}

		await repo.Create(NewCheck(cat, closed));
		var check = await repo.GetById((await repo.GetAll()).Single(x => x.MeasuresTesteeDescription == cat.Testee).Id);
		Assert.Equal($"Effective:{check.Id} Effective:{check.Id}", await States());
		// Measures already under a check are no longer offered for a new one.
		Assert.DoesNotContain(await measures.GetForEffectiveness(), x => x.TesteeDescription == cat.Testee);

		// Edit: the second measure is unticked and is Defined (closed, unchecked) again.
		check.MeasureDTOs.ForEach(x => x.Selected = x.Id == closed[0].Id);
		await repo.Update(check);
		// The unticked measure goes back to Defined and loses its link to the check.
		Assert.Equal($"Effective:{check.Id} Defined:", await States());

		// An edit without any measure is refused.
		check.MeasureDTOs.ForEach(x => x.Selected = false);
		// An update that leaves the check with no measures is refused with 400.
		Assert.Equal(HttpStatusCode.BadRequest, (await Assert.ThrowsAsync<HttpRequestException>(() => repo.Update(check))).StatusCode);

		await repo.Delete(check.Id);
		// Deleting the check returns both measures to Defined with no link.
		Assert.Equal("Defined: Defined:", await States());
	}

	[Fact]
	public async Task The_six_Excel_exports_need_PayingOfficesRead_and_their_own_role()
	{
		var cat = await Catalogue.Seed(host);
		var closed = await ClosedMeasures(cat, await Measures());
		var checks = new EffectivenessRepo(await Catalogue.Http(host, UserRoles.EffectivenessRead, UserRoles.EffectivenessWrite));
		await checks.Create(NewCheck(cat, closed));
		// Not effective: the follow-up measure gets another person as executor than as responsible.
		var check = await checks.GetById((await checks.GetAll()).Single(x => x.MeasuresTesteeDescription == cat.Testee).Id);
		// A second person is created so that the follow-up measure's executor differs from its
		// responsible person, the catalogue's person.
		var executorId = await host.WithDb(async (db, _) => { var p = new Person { Lastname = "Schmidt", Firstname = "Jan" }; db.Add(p); await db.SaveChangesAsync(); return p.Id; });
		check.MeasureDTOs.ForEach(x => x.Selected = true);
		(check.State, check.ResultingMeasurement, check.ResultingMeasureResponsibleId, check.ResultingMeasureExecutorId)
			= (EffectivenessState.Defined, "Fluchtwegkennzeichnung erneuern", cat.PersonId, executorId);
		await checks.Update(check);

		// PayingOfficesRead is always needed; each of the other roles opens one export, with
		// AdminRead for the users export.
		var repo = new ExcelExportsRepo(await Catalogue.Http(host, UserRoles.PayingOfficesRead, UserRoles.ChecklistsRead, UserRoles.DefectsRead,
			UserRoles.MeasuresRead, UserRoles.EffectivenessRead, UserRoles.AdminRead));
		foreach (var export in new[] { "LocationsExport", "ChecklistsExport", "DefectsExport", "MeasuresExport", "EffectivenessExport", "UsersExport" })
		{
			var file = await repo.GetExcelExport(export);
			Assert.EndsWith(".xlsx", file.Name);
			using var workbook = new ClosedXML.Excel.XLWorkbook(new MemoryStream(file.Content!));
			// More than one used row means at least one data row sits below the header row.
			Assert.True(workbook.Worksheets.First().RowsUsed().Count() > 1, export);
			if (export == "EffectivenessExport")
			{
				var sheet = workbook.Worksheets.First();
				// The check's row is found by its number in the first column.
				var row = sheet.RowsUsed().Single(r => r.Cell(1).GetString() == check.No);
				// Finds a column by its header text in row 1 and reads that cell of the check's
				// row.
				string Cell(string header) => row.Cell(sheet.Row(1).CellsUsed().Single(c => c.GetString() == header).Address.ColumnNumber).GetString();
				// Names are compared up to the first comma, i.e. the last names: Schmidt as
				// executor and Müller as responsible.
				Assert.Equal(("Schmidt", "Müller"), (Cell("Ausführend").Split(',')[0], Cell("Verantwortlich").Split(',')[0]));
			}
		}

		// The class-level PayingOfficesRead is required beside the action's own role.
		var onlyChecklists = new ExcelExportsRepo(await Catalogue.Http(host, UserRoles.ChecklistsRead));
		// ChecklistsRead alone, without PayingOfficesRead, gets 403.
		Assert.Equal(HttpStatusCode.Forbidden, (await Assert.ThrowsAsync<HttpRequestException>(() => onlyChecklists.GetExcelExport("ChecklistsExport"))).StatusCode);
	}
}
