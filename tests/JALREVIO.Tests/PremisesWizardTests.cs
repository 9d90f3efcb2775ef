/*
 * Drives three wizard pages rendered with bUnit against a running host, after seeding extra
 * catalogue rows into that host's database. The seed runs inside Http(), which keeps one task per
 * host, so every test in the class shares one seeded database and one writer service. Each test
 * navigates, renders a page with a message list cascaded in, and moves through the steps with
 * Next, Switch and Save. It then reads the saved record back through the client repositories to
 * check which categories, properties and areas were kept.
 */
using AngleSharp.Dom;
using Bunit;
using FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Pages.Location;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using JALREVIO.Shared.Others;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Radzen;

namespace JALREVIO.Tests;

/// <summary>
/// The building, paying office and company wizards as pages (bUnit) with the real repositories
/// over the running program, on the catalogue of <see cref="PremisesTests.Host"/>.
/// </summary>
public class PremisesWizardTests(PremisesTests.Host host) : IClassFixture<PremisesTests.Host>
{
	/// <summary>
	/// Keyed by host and holding the task, not its result, so Start runs once per host even when
	/// several tests ask for it. Running it again would insert the same fixed ids a second time.
	/// </summary>
	private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<PremisesTests.Host, Task<HttpService>> _http = new();

	/// <summary>
	/// The host's writer, with more catalogue: categories with a parent or a heading above them, paying office
	/// properties on the later tabs and questions for their areas.
	/// </summary>
	private Task<HttpService> Http() => _http.GetValue(host, h => Start(h));

	/// <summary>
	/// Inserts areas, categories, paying office properties and area questions in one save, then
	/// wraps the writer client for the repositories and pages.
	/// </summary>
	private static async Task<HttpService> Start(PremisesTests.Host h)
	{
		// The client is fetched before seeding, and the service built from it is the one every
		// test uses.
		var client = await h.Writer();
		await h.WithDb(async (db, _) =>
		{
			// Scope 1, 2 and 3 separate the building, company and paying office areas that the
			// wizards show.
			db.Areas.AddRange(
				new Area { Id = 14, Version = "01.03", No = "14", Description = "Sprinkler", Scope = 1, Sort = 9 },
				new Area { Id = 15, Version = "01.03", No = "15", Description = "Sprinklerzentrale", Scope = 1, Sort = 10 },
				new Area { Id = 16, Version = "01.03", No = "16", Description = "Rauchmelder", Scope = 1, Sort = 11 },
				new Area { Id = 22, Version = "01.03", No = "22", Description = "Vorsorge", Scope = 2, Sort = 7 },
				new Area { Id = 33, Version = "01.03", No = "33", Description = "Beratungsraum", Scope = 3, Sort = 12 },
				new Area { Id = 34, Version = "01.03", No = "34", Description = "SB-Bereich", Scope = 3, Sort = 13 });
			// 110 is a parent that has its own area, and 111 hangs under it. 112 has no area and
			// acts as a heading for 113. 201 hangs under 200, which this seed does not add.
			db.Categories.AddRange(
				new Category { Id = 110, Version = "01.03", Description = "Sprinkleranlage", Type = CategoryTypes.FireProtection, ForLocations = true, AreaId = 14, Sort = 1 },
				new Category { Id = 111, Version = "01.03", Description = "Sprinklerzentrale", Type = CategoryTypes.FireProtection, ForLocations = true, AreaId = 15, ParentCategoryId = 110, Sort = 2 },
				new Category { Id = 112, Version = "01.03", Description = "Meldetechnik", Type = CategoryTypes.FireProtection, ForLocations = true, Sort = 3 },
				new Category { Id = 113, Version = "01.03", Description = "Rauchmelder", Type = CategoryTypes.FireProtection, ForLocations = true, AreaId = 16, ParentCategoryId = 112, Sort = 4 },
				new Category { Id = 201, Version = "01.03", Description = "Arbeitsmedizinische Vorsorge", Type = CategoryTypes.Function, ForCompanies = true, AreaId = 22, ParentCategoryId = 200 });
			// The kind of office (choice group 11, required) on the second tab, a hint on the third.
			db.PayingOfficePropertyCatalog.AddRange(
				new PayingOfficeProperty { Id = 310, Version = "01.03", No = "11.1", Type = PayingOfficePropertyTypes.Choice, ChoiceGroup = "11", Tab = 1, Sort = 3, Description = "Filiale mit Beratung", AreaId = 33 },
				new PayingOfficeProperty { Id = 311, Version = "01.03", No = "11.2", Type = PayingOfficePropertyTypes.Choice, ChoiceGroup = "11", Tab = 1, Sort = 4, Description = "SB-Filiale", AreaId = 34 },
				new PayingOfficeProperty { Id = 320, Version = "01.03", No = "20", Type = PayingOfficePropertyTypes.Text, Tab = 2, Sort = 5, Description = "Angaben zur Kassensicherung" });
			// The question text is used both as Text and as Description.
			Question Question(string no, string text) => new() { No = no, Text = text, Description = text, Version = "01.03" };
			// Area 31 is not seeded here, yet its question shows in the paying office summary,
			// while the questions of 33 and 34 appear only when their property is chosen.
			db.AddRange(new AreasQuestions { AreaId = 31, Question = Question("31.1", "Ist der Schalter einsehbar?") },
				new AreasQuestions { AreaId = 33, Question = Question("33.1", "Ist der Beratungsraum abschließbar?") },
				new AreasQuestions { AreaId = 34, Question = Question("34.1", "Ist der SB-Bereich videoüberwacht?") });
			// The row count is returned only because WithDb needs a result.
			return await db.SaveChangesAsync();
		});
		// Both HttpService arguments are built on the same writer client.
		return new HttpService(client, new AnonHttpClient(client));
	}

	/// <summary>The switch in the row of a wizard step that shows the given text.</summary>
	private static IElement Switch(IRenderedComponent<IComponent> cut, string text)
		=> cut.FindAll("div.row").Last(r => r.QuerySelector(".rz-switch") is not null && r.TextContent.Trim() == text).QuerySelector(".rz-switch")!;

	/// <summary>
	/// Find throws if the current step has no next button, so a call on the last step fails the
	/// test.
	/// </summary>
	private static async Task Next(IRenderedComponent<IComponent> cut) => await cut.Find("button.rz-steps-next").ClickAsync(new());

	/// <summary>
	/// Single throws unless exactly one button contains "Speichern".
	/// </summary>
	private static async Task Save(IRenderedComponent<IComponent> cut)
		=> await cut.FindAll("button").Single(b => b.TextContent.Contains("Speichern")).ClickAsync(new());

	/// <summary>
	/// Switches the parent off after the child was turned on, to show that saving drops a child
	/// whose parent is off.
	/// </summary>
	[Fact]
	public async Task Location_wizard_locks_a_child_while_its_parent_is_off_and_saves_the_building_with_its_areas()
	{
		var http = await Http();
		// The roles passed in decide which pages and buttons the rendered client allows.
		await using var page = ClientPage.Create(http, "objektpflege", [UserRoles.PayingOfficesWrite, UserRoles.MasterdataWrite]);
		var messages = new Messages();
		// The page reads its route from the NavigationManager, so navigation must come before
		// Render.
		page.Services.GetRequiredService<NavigationManager>().NavigateTo("locations/create");
		// Every message the page raises lands in this list, which is why an empty list later means
		// the save raised no message.
		var cut = page.Render<LocationCreate>(p => p.AddCascadingValue("MessageBox", (IMessageBox)messages));
		// The page loads its data over HTTP, so the test waits up to ten seconds for the inputs to
		// appear.
		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("input")), TimeSpan.FromSeconds(10));

		// Without a name the wizard stays on its first step.
		await Next(cut);
		Assert.Equal("Allgemeines", cut.Find(".rz-steps-current .rz-steps-title").TextContent);
		// Exactly one message is expected: the missing name.
		Assert.Single(cut.FindAll(".validation-message"));
		// The first input is the building name; once it is filled, Next leaves the first step.
		await cut.FindAll("input")[0].ChangeAsync(new() { Value = "Filiale Marktplatz" });
		await Next(cut);
		await Next(cut);
		await Switch(cut, "Aufzug").ClickAsync(new());
		// This step holds the fire protection categories seeded above.
		await Next(cut);
		// The child of a selectable parent is locked while the parent is off; the child of a heading is not.
		Assert.Contains("rz-state-disabled", Switch(cut, "Sprinklerzentrale").ClassName);
		// 113 sits under 112, which has no area and only heads it, so 113 stays enabled.
		Assert.DoesNotContain("rz-state-disabled", Switch(cut, "Rauchmelder").ClassName);
		await Switch(cut, "Sprinkleranlage").ClickAsync(new());
		Assert.DoesNotContain("rz-state-disabled", Switch(cut, "Sprinklerzentrale").ClassName);
		await Switch(cut, "Sprinklerzentrale").ClickAsync(new());
		await Switch(cut, "Rauchmelder").ClickAsync(new());
		// Turning 110 off locks 111 again even though 111 was switched on a moment before.
		await Switch(cut, "Sprinkleranlage").ClickAsync(new());
		Assert.Contains("rz-state-disabled", Switch(cut, "Sprinklerzentrale").ClassName);

		await Save(cut);
		// A successful save returns to the application root.
		cut.WaitForAssertion(() => Assert.Equal("http://localhost/", page.Services.GetRequiredService<NavigationManager>().Uri), TimeSpan.FromSeconds(10));
		Assert.Empty(messages);

		// The child of the parent switched off is dropped, the child of the heading is kept; areas follow the categories.
		var repo = new LocationsRepo(http);
		var id = (await repo.GetIndexList()).Single(x => x.Description == "Filiale Marktplatz").Id;
		// 113 is kept and 111 is dropped with its parent. 101 comes from the catalogue the host
		// already holds.
		Assert.Equal([101, 113], (await repo.GetById(id)).LocationsCategories.Select(x => x.CategoryId).Order());
		// 16 is the area of category 113; 11 and 12 come from the rest of the saved selection.
		Assert.Equal([11, 12, 16], (await repo.GetSelectList()).Single(x => x.Id == id).IncludedAreas.Select(x => x.Id).Order());
	}

	[Fact]
	public async Task Paying_office_wizard_shows_the_properties_of_each_tab_and_the_questions_of_their_areas_and_saves_the_choice()
	{
		var http = await Http();
		// The paying office flag makes the paying office wizard open for this building.
		var location = await new LocationsRepo(http).Create(new LocationDTO { Description = "Filiale Rathausplatz", HasPayingOffice = true });
		await using var page = ClientPage.Create(http, "objektpflege", [UserRoles.PayingOfficesWrite, UserRoles.MasterdataWrite]);
		var messages = new Messages();
		var nav = page.Services.GetRequiredService<NavigationManager>();
		nav.NavigateTo($"payingoffices/locationedit/{location.Id}");
		var cut = page.Render<JALREVIO.Client.Pages.PayingOffices.PayingOfficeLocationEdit>(p => p.Add(x => x.LocationId, location.Id).AddCascadingValue("MessageBox", (IMessageBox)messages));
		// The wait ends once the building loaded by LocationId fills the first input.
		cut.WaitForAssertion(() => Assert.Equal("Filiale Rathausplatz", cut.FindAll("input")[0].GetAttribute("value")), TimeSpan.FromSeconds(10));

		// Tab 1 lists its own properties only; without a choice of group 11 the wizard stays there.
		await Next(cut);
		// Only 310 and 311 have Tab 1; 320 has Tab 2 and must not show here. The label text sits
		// two levels above the switch.
		Assert.Equal(["Filiale mit Beratung", "SB-Filiale"], cut.FindAll(".rz-switch").Select(x => x.ParentElement!.ParentElement!.TextContent.Trim()));
		await Next(cut);
		// Group 11 is required and nothing in it is chosen yet, so Next stays on this tab.
		Assert.Equal("Art der Geschäftsstelle", cut.Find(".rz-steps-current .rz-steps-title").TextContent);
		Assert.Contains("Auswahl fehlt: Art der Geschäfsstelle", cut.Markup);
		// A choice switches the other of its group off.
		await Switch(cut, "SB-Filiale").ClickAsync(new());
		await Switch(cut, "Filiale mit Beratung").ClickAsync(new());
		// Choosing 310 after 311 sets 311 back to false, because both share ChoiceGroup 11.
		Assert.Equal(["false", "true"], new[] { "SB-Filiale", "Filiale mit Beratung" }.Select(x => Switch(cut, x).QuerySelector("input")!.GetAttribute("aria-checked")));
		await Next(cut);
		// 320 is the only Tab 2 property.
		Assert.Contains("Angaben zur Kassensicherung", cut.Markup);
		await Next(cut);
		Assert.Contains("Keine Auswahl nötig.", cut.Markup);

		// The summary: the area of the choice and the area of every office, each with its questions.
		await Next(cut);
		// 33.1 belongs to the chosen 310 and 31.1 to area 31. 34.1 is missing because 311 ended up
		// off.
		Assert.Equal([" - Ist der Beratungsraum abschließbar?", " - Ist der Schalter einsehbar?"], cut.FindAll(".rz-accordion-content .col").Select(x => x.TextContent));

		await Save(cut);
		cut.WaitForAssertion(() => Assert.Equal("http://localhost/", nav.Uri), TimeSpan.FromSeconds(10));
		Assert.Empty(messages);
		var saved = await new PayingOfficeRepo(http).GetByLocationId(location.Id);
		// A non-zero id shows a paying office row was stored for the building.
		Assert.NotEqual(0, saved.Id);
		// Of the properties of group 11, only 310 is selected after the save.
		Assert.Equal([310], saved.Properties.Where(x => x.Selected).Select(x => x.Id));
	}

	[Fact]
	public async Task Company_wizard_saves_the_chosen_categories_and_not_without_a_name()
	{
		var http = await Http();
		// Only the master data role is needed for the company wizard.
		await using var page = ClientPage.Create(http, "objektpflege", [UserRoles.MasterdataWrite]);
		var messages = new Messages();
		var nav = page.Services.GetRequiredService<NavigationManager>();
		nav.NavigateTo("companies");
		var cut = page.Render<JALREVIO.Client.Pages.Companies.CompanyEdit>(p => p.AddCascadingValue("MessageBox", (IMessageBox)messages));
		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("input")), TimeSpan.FromSeconds(10));

		// The sub-category is locked until its parent is chosen.
		await Next(cut);
		// 201 has parent 200, which is still off, so 201 is disabled.
		Assert.Contains("rz-state-disabled", Switch(cut, "Arbeitsmedizinische Vorsorge").ClassName);
		await Switch(cut, "Betriebsarzt").ClickAsync(new());
		await Switch(cut, "Arbeitsmedizinische Vorsorge").ClickAsync(new());
		// Without a name the company cannot be saved.
		Assert.True(cut.FindAll("button").Single(b => b.TextContent.Contains("Speichern")).HasAttribute("disabled"));

		// The name lives on the first step, so the test steps back to fill it.
		await cut.Find("button.rz-steps-prev").ClickAsync(new());
		await cut.FindAll("input")[0].ChangeAsync(new() { Value = "Kreissparkasse" });
		await Save(cut);
		cut.WaitForAssertion(() => Assert.Equal("http://localhost/", nav.Uri), TimeSpan.FromSeconds(10));
		Assert.Empty(messages);
		// The id 1 assumes the first company created on this host's database.
		var saved = await new CompaniesRepo(http).GetById(1);
		Assert.Equal("Kreissparkasse", saved.Description);
		// Both the parent chosen through the "Betriebsarzt" switch and its child 201 are stored.
		Assert.Equal([200, 201], saved.CompaniesCategories.Select(x => x.CategoryId).Order());
		// 22 is the area of 201; 20 and 21 come with the other saved category.
		Assert.Equal([20, 21, 22], saved.IncludedAreas.Select(x => x.Id).Order());
	}

}
