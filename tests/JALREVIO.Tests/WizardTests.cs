/*
 * Drives the client's checklist, measure and effectiveness pages in bUnit and then reads back
 * through the client repositories what the running program stored. Each test seeds its own
 * catalogue, builds an HttpService with the roles its server calls need, renders a page with a
 * cascading "MessageBox" that collects messages, and waits for either the expected markup or a
 * message. Afterwards, an empty message collection means no error was shown. Since data from other
 * tests shares the host, every lookup is narrowed to the test's own testee. The helpers produce
 * defects from a closed checklist, expand list rows to reach their delete buttons, and pick
 * drop-down entries by clicking them.
 */
using AngleSharp.Dom;
using Bunit;
using FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Pages.Checklists;
using JALREVIO.Client.Pages.DefectsAndMeasures;
using JALREVIO.Client.Pages.Effectiveness;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.Others;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Radzen;

namespace JALREVIO.Tests;

/// <summary>
/// Checklists, measures and effectiveness checks through the wizard pages as the user drives them (bUnit),
/// with the client's real repositories and HttpService over the running program.
/// </summary>
[Collection(nameof(InspectionTests))]
public class WizardTests(InspectionHost host) : IClassFixture<InspectionHost>
{
	[Fact]
	public async Task Checklist_wizard_offers_the_testees_areas_and_saves_the_chosen_one()
	{
		// A fresh catalogue per test. Its testee, location, areas, scope and person ids are what
		// the assertions filter on.
		var cat = await Catalogue.Seed(host);
		await host.WithDb(async (db, _) =>
		{
			// AreaSort 1 and 2 match the order in which the offered rows are asserted further
			// down.
			db.AddRange(new LocationsAreas { LocationId = cat.LocationId, AreaId = cat.AreaA, AreaSort = 1, AreaDescription = "Flucht- und Rettungswege" },
				new LocationsAreas { LocationId = cat.LocationId, AreaId = cat.AreaB, AreaSort = 2, AreaDescription = "Büroarbeitsplätze" });
			return await db.SaveChangesAsync();
		});
		// The roles on the HTTP client are set apart from the roles given to the page's user on
		// the next line. Here the page only gets ChecklistsWrite.
		var http = await Catalogue.Http(host, UserRoles.ChecklistsRead, UserRoles.ChecklistsWrite, UserRoles.MasterdataRead, UserRoles.PayingOfficesRead);
		await using var page = ClientPage.Create(http, "pruefer", [UserRoles.ChecklistsWrite]);
		var messages = new Messages();
		var nav = page.Services.GetRequiredService<NavigationManager>();
		// The start URI is kept so that a later change of nav.Uri shows that the page navigated
		// away after saving.
		nav.NavigateTo("checklists/create");
		var created = nav.Uri;
		// Every message the page raises lands in messages, whether during loading or saving.
		var cut = page.Render<ChecklistCreate>(p => p.AddCascadingValue("MessageBox", (IMessageBox)messages));
		// The wait ends either when an int drop-down holds the seeded scope or as soon as a
		// message appears. On an error it therefore stops early, and Assert.Empty reports the
		// message instead of a timeout.
		cut.WaitForState(() => cut.FindComponents<Radzen.Blazor.RadzenDropDown<int>>().Any(d => ((IEnumerable<AreaScope>)d.Instance.Data).Any(x => x.Id == cat.ScopeId)) || messages.Count > 0, TimeSpan.FromSeconds(10));
		Assert.Empty(messages);

		// Type "Gebäude", then the building: its areas are offered, all ticked.
		await Pick<int, AreaScope>(cut, x => x.Id == cat.ScopeId);
		// The location drop-down is over int?, and that type is how Pick tells it apart from the
		// int scope drop-down.
		await Pick<int?, LocationSelectDTO>(cut, x => x.Id == cat.LocationId);
		await cut.Find("button.rz-steps-next").ClickAsync(new());
		cut.WaitForState(() => cut.FindAll("tr.rz-data-row").Count > 0, TimeSpan.FromSeconds(5));
		// The rows are read inside SelectableItemList only, so data rows of any other grid on the
		// page are not counted.
		var rows = cut.FindComponent<SelectableItemList<IncludedAreaDTO>>().FindAll("tr.rz-data-row");
		Assert.Equal(["Flucht- und Rettungswege", "Büroarbeitsplätze"], rows.Select(r => r.TextContent.Trim()));
		// Each row's checkbox reports aria-checked "true", which means every area starts out
		// selected.
		Assert.All(rows, r => Assert.Equal("true", r.QuerySelector(".rz-chkbox")!.GetAttribute("aria-checked")));

		// Only the first area stays ticked; on to the participants and save.
		await rows[1].QuerySelector(".rz-chkbox")!.ClickAsync(new());
		await cut.Find("button.rz-steps-next").ClickAsync(new());
		await cut.FindAll("button").Single(b => b.TextContent.Contains("Speichern")).ClickAsync(new());
		// The page has saved once its URI differs from the create URI kept above.
		cut.WaitForState(() => nav.Uri != created || messages.Count > 0, TimeSpan.FromSeconds(10));
		Assert.Empty(messages);

		var repo = new ChecklistsRepo(http);
		// The checklist is found by this test's testee. GetCheckpoints then returns both its areas
		// and its checkpoints.
		var saved = await repo.GetCheckpoints((await repo.GetList()).Single(x => x.TesteeDescription == cat.Testee).Id);
		Assert.Equal([cat.AreaA], saved.Areas.Select(x => x.AreaId));
		// Only area A was saved, and the checklist carries checkpoints 1.1 and 1.2.
		Assert.Equal(["1.1", "1.2"], saved.Checkpoints.Select(x => x.No));
	}

	[Fact]
	public async Task Close_dialog_fills_the_close_data_and_the_page_defines_the_measure()
	{
		var cat = await Catalogue.Seed(host);
		var http = await Catalogue.Http(host, UserRoles.MeasuresRead, UserRoles.MeasuresWrite, UserRoles.MasterdataRead);
		var repo = new MeasuresRepo(http);
		// A measure without defects. Its state is expected to be Initial until it is closed.
		await repo.Create(new MeasureDTO { Measurement = "Fluchtwege freiräumen", TargetDate = DateTime.Today, TesteeDescription = cat.Testee, ResponsibleId = cat.PersonId });
		var id = (await repo.GetAll()).Single(x => x.TesteeDescription == cat.Testee).Id;
		await using var page = ClientPage.Create(http, "pruefer", [UserRoles.MeasuresRead, UserRoles.MeasuresWrite]);
		var messages = new Messages();
		// RadzenDialog is rendered on its own so that dialogs opened from the page appear in its
		// markup rather than in the page's.
		var dialogs = page.Render<Radzen.Blazor.RadzenDialog>();
		var cut = page.Render<MeasuresIndex>(p => p.AddCascadingValue("MessageBox", (IMessageBox)messages));
		cut.WaitForState(() => cut.Markup.Contains(cat.Testee) || messages.Count > 0, TimeSpan.FromSeconds(10));
		Assert.Empty(messages);

		// The row's detail holds "Abschließen"; the dialog opens over the page.
		await cut.FindAll("tr.rz-data-row").Single(r => r.TextContent.Contains(cat.Testee)).QuerySelector(".rz-row-toggler")!.ClickAsync(new());
		// These are local functions so that the button and the dialog are looked up again after
		// each re-render.
		IElement CloseButton() => cut.FindAll("button").Single(b => b.TextContent == "Abschließen");
		// The dialog counts as open once its markup holds an input whose value is the page user's
		// name, "pruefer".
		void Opened() => dialogs.WaitForState(() => dialogs.Markup.Contains("value=\"pruefer\""), TimeSpan.FromSeconds(10));

		// Cancelled: nothing is sent.
		var closing = CloseButton().ClickAsync(new());
		Opened();
		await dialogs.FindAll("button").Single(b => b.TextContent == "Abbrechen").ClickAsync(new());
		await closing.WaitAsync(TimeSpan.FromSeconds(10));
		// Cancelling leaves the measure in the Initial state.
		Assert.Equal(MeasureState.Initial, (await repo.GetById(id)).State);

		// Filled in and closed: the page sends the dialog's data.
		closing = CloseButton().ClickAsync(new());
		Opened();
		// Change sets the remark, and the form submit then hands it back to the page.
		dialogs.Find("textarea").Change("Fluchtweg geräumt");
		await dialogs.Find("form").SubmitAsync();
		await closing.WaitAsync(TimeSpan.FromSeconds(10));
		Assert.Empty(messages);
		var measure = await repo.GetById(id);
		// Comparing FinishedDate?.Date ignores the time of day, so any time today matches
		// DateTime.Today.
		Assert.Equal((MeasureState.Defined, "Fluchtweg geräumt", DateTime.Today), (measure.State, measure.FinishedRemark, measure.FinishedDate?.Date));
	}

	[Fact]
	public async Task Measure_wizard_takes_the_defects_handed_over_and_links_the_ticked_ones()
	{
		var cat = await Catalogue.Seed(host);
		// Two defects, one for checkpoint 1.1 and one for checkpoint 1.2.
		var defects = await DefectsOf(cat);
		var http = await Catalogue.Http(host, UserRoles.MeasuresRead, UserRoles.MeasuresWrite, UserRoles.MasterdataRead);
		await using var page = ClientPage.Create(http, "pruefer", [UserRoles.MeasuresWrite]);
		var messages = new Messages();
		// As the defect list hands over its ticked rows.
		defects.ForEach(x => x.Selected = true);
		// The handed-over defects are placed under "DefectsToMeasure" before the page renders, so
		// they are present when it loads.
		page.Services.GetRequiredService<LocalRepo>()["DefectsToMeasure"] = defects;
		var nav = page.Services.GetRequiredService<NavigationManager>();
		var cut = page.Render<MeasureCreate>(p => p.AddCascadingValue("MessageBox", (IMessageBox)messages));
		// Two rows means that both handed-over defects are listed.
		cut.WaitForState(() => cut.FindAll("tr.rz-data-row").Count == 2 || messages.Count > 0, TimeSpan.FromSeconds(10));
		Assert.Empty(messages);

		// Untick the defect of checkpoint 1.2, go to the measure step, take the default text and save.
		await cut.FindAll("tr.rz-data-row").Single(r => r.TextContent.Contains("Sind die Fluchtwege frei?")).QuerySelector(".rz-chkbox")!.ClickAsync(new());
		// Three clicks on "next" bring the wizard to the measure step.
		for (var step = 1; step <= 3; step++)
			await cut.Find("button.rz-steps-next").ClickAsync(new());
		// "Vorgabe übernehmen" fills in the default text, which is asserted below as "Mangel
		// beseitigen".
		await cut.FindAll("button").Single(b => b.TextContent == "Vorgabe übernehmen").ClickAsync(new());
		await cut.FindAll("button").Single(b => b.TextContent.Contains("Speichern")).ClickAsync(new());
		cut.WaitForState(() => nav.Uri.EndsWith("/measures") || messages.Count > 0, TimeSpan.FromSeconds(10));
		Assert.Empty(messages);

		var repo = new MeasuresRepo(http);
		var measure = await repo.GetById((await repo.GetAll()).Single(x => x.TesteeDescription == cat.Testee).Id);
		// The stored measure carries the default text and the catalogue's scope.
		Assert.Equal(("Mangel beseitigen", cat.ScopeId), (measure.Measurement, measure.Scope));
		// A separate client with DefectsRead is used, since the page's client was not given that
		// role.
		var states = (await new DefectsRepo(await Catalogue.Http(host, UserRoles.DefectsRead)).GetAll()).Where(x => x.TesteeDescription == cat.Testee);
		// The ticked defect 1.1 moved to Measure while the unticked 1.2 stayed New. Ordering by
		// checkpoint number makes the comparison independent of the order in which the results
		// come back.
		Assert.Equal(["1.1 Measure", "1.2 New"], states.OrderBy(x => x.CheckpointNo).Select(x => $"{x.CheckpointNo} {x.State}"));
	}

	[Fact]
	public async Task Effectiveness_wizard_takes_the_measures_handed_over_and_checks_the_ticked_ones()
	{
		var cat = await Catalogue.Seed(host);
		var measures = new MeasuresRepo(await Catalogue.Http(host, UserRoles.MeasuresRead, UserRoles.MeasuresWrite));
		foreach (var defect in await DefectsOf(cat))
		{
			defect.Selected = true;
			// One measure per defect, named after its checkpoint. Ordering by Measurement below
			// therefore puts "Maßnahme 1.1" first.
			await measures.Create(new MeasureDTO { Measurement = $"Maßnahme {defect.CheckpointNo}", TargetDate = DateTime.Today, Scope = cat.ScopeId, TesteeDescription = cat.Testee, DefectDTOs = [defect] });
		}
		var closed = (await measures.GetAll()).Where(x => x.TesteeDescription == cat.Testee).OrderBy(x => x.Measurement).ToList();
		foreach (var m in closed)
			await measures.Close(m.Id, new MeasureCloseDTO { FinishedDate = DateTime.Today });
		var http = await Catalogue.Http(host, UserRoles.EffectivenessRead, UserRoles.EffectivenessWrite, UserRoles.MasterdataRead);
		await using var page = ClientPage.Create(http, "pruefer", [UserRoles.EffectivenessWrite]);
		var messages = new Messages();
		// As the measure list (effectiveness mode) hands over its ticked rows.
		var picked = (await measures.GetForEffectiveness()).Where(x => x.TesteeDescription == cat.Testee).ToList();
		picked.ForEach(x => x.Selected = true);
		// The handed-over measures go under "MeasuresToEffectiveness" before rendering, in the
		// same way as the defects above.
		page.Services.GetRequiredService<LocalRepo>()["MeasuresToEffectiveness"] = picked;
		var nav = page.Services.GetRequiredService<NavigationManager>();
		var cut = page.Render<EffectivenessCreate>(p => p.AddCascadingValue("MessageBox", (IMessageBox)messages));
		cut.WaitForState(() => cut.FindAll("tr.rz-data-row").Count == 2 || messages.Count > 0, TimeSpan.FromSeconds(10));
		Assert.Empty(messages);

		// Untick the second measure, note a remark on the general step and save (the confirmation is answered yes).
		await cut.FindAll("tr.rz-data-row").Single(r => r.TextContent.Contains("Maßnahme 1.2")).QuerySelector(".rz-chkbox")!.ClickAsync(new());
		await cut.Find("button.rz-steps-next").ClickAsync(new());
		// The remark is typed into the general step, which is reached with a single "next".
		cut.Find("textarea").Change("Begehung ohne Befund");
		await cut.FindAll("button").Single(b => b.TextContent.Contains("Speichern")).ClickAsync(new());
		cut.WaitForState(() => nav.Uri.EndsWith("/effectiveness") || messages.Count > 0, TimeSpan.FromSeconds(10));
		Assert.Empty(messages);

		var repo = new EffectivenessRepo(http);
		var check = await repo.GetById((await repo.GetAll()).Single(x => x.MeasuresTesteeDescription == cat.Testee).Id);
		Assert.Equal(("Begehung ohne Befund", cat.ScopeId), (check.Remark, check.MeasuresScope));
		var all = await measures.GetAll();
		// In the order of closed, 1.1 becomes "Effective:<check id>". Measure 1.2 has no
		// effectiveness id, and a null interpolates as empty, so it reads "Defined:".
		Assert.Equal([$"Effective:{check.Id}", "Defined:"], closed.Select(m => all.Single(x => x.Id == m.Id)).Select(m => $"{m.State}:{m.EffectivenessId}"));
	}

	[Fact]
	public async Task Measure_list_deletes_an_open_measure_and_offers_no_delete_for_a_closed_one()
	{
		var cat = await Catalogue.Seed(host);
		var http = await Catalogue.Http(host, UserRoles.MeasuresRead, UserRoles.MeasuresWrite, UserRoles.DefectsRead);
		var repo = new MeasuresRepo(http);
		// The measure from NewMeasure is the one later found by "Fluchtwege freiräumen", and it is
		// linked to the two defects.
		await repo.Create(MeasureTests.NewMeasure(cat, await DefectsOf(cat)));
		await repo.Create(new MeasureDTO { Measurement = "Erledigt", TargetDate = DateTime.Today, TesteeDescription = cat.Testee, ResponsibleId = cat.PersonId });
		var done = (await repo.GetAll()).Single(x => x.TesteeDescription == cat.Testee && x.Measurement == "Erledigt");
		// Closing the second measure is what makes its list row show a disabled delete button.
		await repo.Close(done.Id, new MeasureCloseDTO { FinishedDate = DateTime.Today });
		await using var page = ClientPage.Create(http, "pruefer", [UserRoles.MeasuresRead, UserRoles.MeasuresWrite]);
		var messages = new Messages();
		var cut = page.Render<MeasuresIndex>(p => p.AddCascadingValue("MessageBox", (IMessageBox)messages));
		cut.WaitForState(() => cut.Markup.Contains(cat.Testee) || messages.Count > 0, TimeSpan.FromSeconds(10));
		Assert.Empty(messages);

		var closed = await ListDeleteButton(cut, cat.Testee, "Erledigt");
		Assert.True(closed.HasAttribute("disabled"));
		await (await ListDeleteButton(cut, cat.Testee, "Fluchtwege freiräumen")).ClickAsync(new());
		// The wait ends once no row of this testee holds the deleted measure's text.
		cut.WaitForState(() => ListRows(cut, cat.Testee, "Fluchtwege freiräumen").Count == 0 || messages.Count > 0, TimeSpan.FromSeconds(10));
		Assert.Empty(messages);
		Assert.Equal(["Erledigt"], (await repo.GetAll()).Where(x => x.TesteeDescription == cat.Testee).Select(x => x.Measurement));
		// After the linked measure has been deleted, every defect of the testee is back to New.
		Assert.All((await new DefectsRepo(http).GetAll()).Where(x => x.TesteeDescription == cat.Testee), x => Assert.Equal(DefectState.New, x.State));
	}

	[Fact]
	public async Task Effectiveness_list_deletes_an_open_check_and_offers_no_delete_for_a_finished_one()
	{
		var cat = await Catalogue.Seed(host);
		var measures = new MeasuresRepo(await Catalogue.Http(host, UserRoles.MeasuresRead, UserRoles.MeasuresWrite));
		await measures.Create(new MeasureDTO { Measurement = "Erledigt", TargetDate = DateTime.Today, TesteeDescription = cat.Testee, ResponsibleId = cat.PersonId });
		var measure = (await measures.GetAll()).Single(x => x.TesteeDescription == cat.Testee);
		await measures.Close(measure.Id, new MeasureCloseDTO { FinishedDate = DateTime.Today });
		var http = await Catalogue.Http(host, UserRoles.EffectivenessRead, UserRoles.EffectivenessWrite);
		var repo = new EffectivenessRepo(http);
		// The check covers only the closed measure, taken from the list GetForEffectiveness
		// returns.
		await repo.Create(MeasureTests.NewCheck(cat, [.. (await measures.GetForEffectiveness()).Where(x => x.Id == measure.Id)]));
		var finished = await repo.GetById((await repo.GetAll()).Single(x => x.MeasuresTesteeDescription == cat.Testee).Id);
		finished.MeasureDTOs.ForEach(x => x.Selected = true);
		finished.State = EffectivenessState.Effective;
		// Marking every measure as selected and setting the state to Effective turns this check
		// into the finished one.
		await repo.Update(finished);
		// A second check with no measures. It is told apart from the first by its New state.
		await repo.Create(MeasureTests.NewCheck(cat, []));
		var open = (await repo.GetAll()).Single(x => x.MeasuresTesteeDescription == cat.Testee && x.State == EffectivenessState.New);
		await using var page = ClientPage.Create(http, "pruefer", [UserRoles.EffectivenessRead, UserRoles.EffectivenessWrite]);
		var messages = new Messages();
		var cut = page.Render<EffectivenessIndex>(p => p.AddCascadingValue("MessageBox", (IMessageBox)messages));
		// The list has loaded once the open check's number appears in the markup.
		cut.WaitForState(() => cut.Markup.Contains(open.No) || messages.Count > 0, TimeSpan.FromSeconds(10));
		Assert.Empty(messages);

		Assert.True((await ListDeleteButton(cut, cat.Testee, finished.No)).HasAttribute("disabled"));
		await (await ListDeleteButton(cut, cat.Testee, open.No)).ClickAsync(new());
		cut.WaitForState(() => !cut.Markup.Contains(open.No) || messages.Count > 0, TimeSpan.FromSeconds(10));
		Assert.Empty(messages);
		// Only the finished check of this testee is left.
		Assert.Equal([finished.Id], (await repo.GetAll()).Where(x => x.MeasuresTesteeDescription == cat.Testee).Select(x => x.Id));
	}

	/// <summary>The list rows of the test's testee holding the text (other tests' rows share this host).</summary>
	private static List<IElement> ListRows(IRenderedComponent<IComponent> cut, string testee, string text)
		=> [.. cut.FindAll("tr.rz-data-row").Where(r => r.TextContent.Contains(testee) && r.TextContent.Contains(text))];

	/// <summary>Opens the details of the list row holding the text and gives its "Löschen" button.</summary>
	private static async Task<IElement> ListDeleteButton(IRenderedComponent<IComponent> cut, string testee, string text)
	{
		// A row holding both the testee and the text must be unique, or Single throws.
		await ListRows(cut, testee, text).Single().QuerySelector(".rz-row-toggler")!.ClickAsync(new());
		// The rows are looked up again after the toggle, because the detail only exists once it
		// has rendered as the row's next sibling.
		return ListRows(cut, testee, text).Single().NextElementSibling!.QuerySelectorAll("button").Single(b => b.TextContent == "Löschen");
	}

	/// <summary>The defects of a closed checklist over area A with both checkpoints failed.</summary>
	private async Task<List<DefectDTO>> DefectsOf(Catalogue cat)
	{
		var http = await Catalogue.Http(host, UserRoles.ChecklistsRead, UserRoles.ChecklistsWrite, UserRoles.DefectsRead);
		var checklists = new ChecklistsRepo(http);
		// A checklist over area A only.
		await checklists.Create(cat.NewChecklist(cat.AreaA));
		var id = (await checklists.GetList()).Single(x => x.TesteeDescription == cat.Testee).Id;
		var work = await checklists.GetCheckpoints(id);
		// Failing every checkpoint and then closing the checklist is what produces the defects
		// that are read below.
		work.Checkpoints.ForEach(x => x.Response = ResponseType.Fail);
		await checklists.UpdateCheckpoints(work);
		await checklists.Close(id);
		return [.. (await new DefectsRepo(http).GetAll()).Where(x => x.TesteeDescription == cat.Testee)];
	}

	/// <summary>Picks the item of the page's drop-down over TItem as the user does: a click on its entry.</summary>
	private static async Task Pick<TValue, TItem>(IRenderedComponent<IComponent> cut, Func<TItem, bool> which)
	{
		// Exactly one drop-down must match both TValue and an item type of TItem, otherwise Single
		// throws.
		var dropDown = cut.FindComponents<Radzen.Blazor.RadzenDropDown<TValue>>().Single(d => d.Instance.Data is IEnumerable<TItem>);
		// FindIndex gives -1 when nothing matches, and the indexing below then fails.
		var index = ((IEnumerable<TItem>)dropDown.Instance.Data).ToList().FindIndex(x => which(x));
		// This relies on the rendered entries following the order of Data. For example, an item at
		// index 1 of Data is clicked as the second li.
		await dropDown.FindAll("li.rz-dropdown-item")[index].ClickAsync(new());
	}

}
