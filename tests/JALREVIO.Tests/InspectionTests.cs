/*
 * Integration tests for checklists run the client's ChecklistsRepo, FileRepo and DefectsRepo
 * against an InspectionHost, whose attachments go to a fresh temp folder. Each test first calls
 * Catalogue.Seed, which writes its own scope, four areas, questions, uniquely named building and
 * person. Tests then pick out their checklist by that testee name, so rows from other tests in the
 * same database do not interfere. Catalogue.Http caches one signed-in HttpService per host,
 * department and role list, so tests asking for the same roles reuse one sign-in. Some checks go
 * straight to the database through host.WithDb.
 */
using System.Net;
using Bunit;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Pages.Checklists;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.Others;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Radzen;

namespace JALREVIO.Tests;

/// <summary>
/// Checklists and checklist work through the client's own repositories over the running program.
/// </summary>
[Collection(nameof(InspectionTests))]
public class InspectionTests(InspectionHost host) : IClassFixture<InspectionHost>
{
	[Fact]
	public async Task Checklist_is_created_listed_edited_and_deleted()
	{
		var cat = await Catalogue.Seed(host);
		var repo = new ChecklistsRepo(await Catalogue.Http(host, UserRoles.ChecklistsRead, UserRoles.ChecklistsWrite));

		// The seeded scope must appear in the scope list with its building testee scope.
		Assert.Contains(await repo.GetScopes(), s => s.Id == cat.ScopeId && s.TesteeScope == TesteeScope.building);
		await repo.Create(cat.NewChecklist(cat.AreaA));
		// The testee name is unique per seed, so exactly one listed checklist can match it even
		// when other tests' checklists share the database.
		var listed = Assert.Single(await repo.GetList(), x => x.TesteeDescription == cat.Testee);
		Assert.StartsWith("GBU-", listed.No);
		Assert.Equal(ChecklistState.Working, listed.State);

		var checklist = await repo.GetById(listed.Id);
		checklist.Remark = "Begehung mit Hausmeister";
		await repo.Update(checklist);
		Assert.Equal("Begehung mit Hausmeister", (await repo.GetById(listed.Id)).Remark);
		// Reading the checklist back after Update must give the same number as first listed, so
		// the edit keeps it.
		Assert.Equal(listed.No, (await repo.GetById(listed.Id)).No);

		await repo.Delete(listed.Id);
		Assert.DoesNotContain(await repo.GetList(), x => x.Id == listed.Id);

		// A building checklist without its building is refused by the validator.
		var noBuilding = cat.NewChecklist(cat.AreaA);
		noBuilding.LocationId = null;
		// The refusal reaches the test as an HttpRequestException whose StatusCode is 400.
		var refused = await Assert.ThrowsAsync<HttpRequestException>(() => repo.Create(noBuilding));
		Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
	}

	[Fact]
	public async Task Checkpoints_come_from_the_selected_areas_and_follow_an_area_change()
	{
		var cat = await Catalogue.Seed(host);
		var repo = new ChecklistsRepo(await Catalogue.Http(host, UserRoles.ChecklistsRead, UserRoles.ChecklistsWrite));

		await repo.Create(cat.NewChecklist(cat.AreaA, cat.AreaB));
		var id = (await repo.GetList()).Single(x => x.TesteeDescription == cat.Testee).Id;
		var work = await repo.GetCheckpoints(id);
		// Areas A and B give checkpoints 1.1 and 1.2 from A and 2.1 from B; 3.1 belongs to the
		// unselected area C. That gives CntAll 3 and CntAllAreas 2.
		Assert.Equal(["1.1", "1.2", "2.1"], work.Checkpoints.Select(x => x.No));
		Assert.DoesNotContain(work.Checkpoints, x => x.AreaId == cat.AreaC);
		Assert.Equal(["Fluchtweg"], work.Checkpoints.Single(x => x.No == "1.1").Glossary.Select(g => g.Word));
		Assert.Equal((3, 2), (work.CntAll, work.CntAllAreas));

		var checklist = await repo.GetById(id);
		// Replacing A and B with B and C drops A's 1.1 and 1.2 and adds C's 3.1, giving 2
		// checkpoints over 2 areas.
		checklist.Areas = [new ChecklistAreasDTO { ChecklistId = id, AreaId = cat.AreaB }, new ChecklistAreasDTO { ChecklistId = id, AreaId = cat.AreaC }];
		await repo.Update(checklist);
		work = await repo.GetCheckpoints(id);
		Assert.Equal(["2.1", "3.1"], work.Checkpoints.Select(x => x.No));
		Assert.Equal((2, 2), (work.CntAll, work.CntAllAreas));
	}

	[Fact]
	public async Task Checklist_work_is_answered_counted_and_closed()
	{
		var cat = await Catalogue.Seed(host);
		var http = await Catalogue.Http(host, UserRoles.ChecklistsRead, UserRoles.ChecklistsWrite);
		var repo = new ChecklistsRepo(http);
		await repo.Create(cat.NewChecklist(cat.AreaA, cat.AreaB));
		var id = (await repo.GetList()).Single(x => x.TesteeDescription == cat.Testee).Id;

		// As the checkpoint editor does: answer, note, and an uploaded attachment.
		var work = await repo.GetCheckpoints(id);
		work.Checkpoints.Single(x => x.No == "1.1").Response = ResponseType.Ok;
		var fail = work.Checkpoints.Single(x => x.No == "1.2");
		fail.Response = ResponseType.Fail;
		fail.Notes = "Fluchtweg zugestellt";
		// The file is uploaded first, and the FileEntry attached to checkpoint 1.2 is built from
		// the storage location and type that the upload returns.
		var upload = await new FileRepo(http).SendFile(new TestFile("Protokoll.pdf", "application/pdf", "%PDF-1.4 Fluchtweg"u8.ToArray()));
		fail.CheckpointsFileEntries.Add(new CheckpointsFileEntries { Checkpoint = fail, FileEntry = new FileEntry
			{ DisplayFilename = upload.DisplayFilename, StorageLocation = upload.StorageLocation, FileType = upload.FileType, Description = "Foto Flur" } });
		await repo.UpdateCheckpoints(work);

		work = await repo.GetCheckpoints(id);
		fail = work.Checkpoints.Single(x => x.No == "1.2");
		Assert.Equal("Fluchtweg zugestellt", fail.Notes);
		var attachment = Assert.Single(fail.CheckpointsFileEntries).FileEntry!;
		// After one attachment the entry's UsageCounter is 1; it rises to 2 once the defect shares
		// it.
		Assert.Equal(("Foto Flur", 1), (attachment.Description, attachment.UsageCounter));
		Assert.StartsWith("Checklists", attachment.StorageLocation);
		// Worked counts: 3 checkpoints, 1.1 Ok, 1.2 Fail, none omitted, 2.1 unanswered. With
		// answers only in area A, CntWorkAreas is 1.
		Assert.Equal((3, 1, 1, 0, 1), (work.CntAll, work.CntOk, work.CntFail, work.CntOmit, work.CntWorkAreas));
		var (areaA, areaB) = (work.Areas.Single(x => x.AreaId == cat.AreaA), work.Areas.Single(x => x.AreaId == cat.AreaB));
		// Area A holds 1.1 and 1.2 (one Ok, one Fail); area B holds only the unanswered 2.1.
		Assert.Equal((2, 1, 1), (areaA.CntAll, areaA.CntOk, areaA.CntFail));
		Assert.Equal((1, 0, 0), (areaB.CntAll, areaB.CntOk, areaB.CntFail));

		// With one failed checkpoint Close returns 1, and one defect is later found. In the
		// closed-checklist test two failures give 2, so the number matches the defects written
		// here.
		Assert.Equal(1, await repo.Close(id));
		Assert.Equal(ChecklistState.Closed, (await repo.GetById(id)).State);
		// Defects and the location's LastChecklistId are read from the database directly, in one
		// WithDb call.
		var (defects, lastCheck) = await host.WithDb(async (db, _) => (
			await db.Defects.Where(d => d.Checkpoint!.ChecklistId == id).ToListAsync(),
			(await db.Locations.FindAsync(cat.LocationId))!.LastChecklistId));
		var defect = Assert.Single(defects);
		Assert.StartsWith("MGL-", defect.No);
		Assert.Equal((DefectState.New, fail.Id, cat.Testee), (defect.State, defect.CheckpointId, defect.TesteeDescription));
		Assert.Equal(id, lastCheck);
		var defectFile = Assert.Single((await new DefectsRepo(await Catalogue.Http(host, UserRoles.DefectsRead)).GetAll()).Single(x => x.Id == defect.Id).DefectsFileEntries);
		// The defect's attachment is the same FileEntry as the checkpoint's, now counted twice.
		Assert.Equal((attachment.Id, 2), (defectFile.FileEntryId, defectFile.FileEntry!.UsageCounter));

		// Unknown checklist: 404.
		var missing = await Assert.ThrowsAsync<HttpRequestException>(() => repo.GetCheckpoints(999999));
		Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
	}

	[Fact]
	public async Task Work_page_opens_a_sub_area_locks_its_parent_and_saves_its_checkpoints_with_glossary()
	{
		var cat = await Catalogue.Seed(host);
		var http = await Catalogue.Http(host, UserRoles.ChecklistsRead, UserRoles.ChecklistsWrite);
		var repo = new ChecklistsRepo(http);
		await repo.Create(cat.NewChecklist(cat.AreaA));
		var id = (await repo.GetList()).Single(x => x.TesteeDescription == cat.Testee).Id;
		var work = await repo.GetCheckpoints(id);
		work.Checkpoints.ForEach(x => x.Response = ResponseType.Ok);
		await repo.UpdateCheckpoints(work);

		// The page ChecklistWork with the real repositories: open sub-area D (the link in checkpoint 1.2), then save.
		await using var page = ClientPage.Create(http, "pruefer", [UserRoles.ChecklistsWrite]);
		var messages = new Messages();
		var nav = page.Services.GetRequiredService<NavigationManager>();
		// The page's own address is set first, so that navigating back to the base address after
		// saving can be detected below.
		nav.NavigateTo($"checklists/work/{id}");
		// The page gets the recording Messages box as its MessageBox, which confirms every
		// question with yes.
		var cut = page.Render<ChecklistWork>(p => p.Add(x => x.ChecklistId, id).AddCascadingValue("MessageBox", (IMessageBox)messages));
		// The text waited for is area A's description, which the page shows once it has loaded.
		cut.WaitForState(() => cut.Markup.Contains("Flucht- und Rettungswege"), TimeSpan.FromSeconds(10));
		await cut.InvokeAsync(() => cut.Instance.onSwitchAreaItem(cat.SubAreaD));
		await cut.Find("form").SubmitAsync();
		// The wait ends on whichever comes first, navigation to the base address or a shown
		// message. An empty Messages list then means the save went through without any message.
		cut.WaitForState(() => nav.Uri == nav.BaseUri || messages.Count > 0, TimeSpan.FromSeconds(10));
		Assert.Empty(messages);

		work = await repo.GetCheckpoints(id);
		Assert.Equal([cat.AreaA, cat.SubAreaD], work.Areas.Select(x => x.AreaId));
		Assert.Equal(["Rauchabzug"], work.Checkpoints.Single(x => x.No == "1a.1").Glossary.Select(g => g.Word));
		var parent = work.Checkpoints.Single(x => x.No == "1.2");
		// Opening sub-area D from checkpoint 1.2 locks 1.2 and clears the Ok it was given before.
		Assert.True(parent.Locked);
		Assert.Null(parent.Response);
		// Worked counts: checkpoints 1.1, 1.2 and 1a.1 make 3. Only 1.1 keeps its Ok, since 1.2
		// was cleared and 1a.1 is unanswered. The areas are A and D.
		Assert.Equal((3, 1, 2), (work.CntAll, work.CntOk, work.CntAllAreas));
	}

	[Fact]
	public async Task A_closed_checklist_is_refused_for_change_and_gives_its_defects_only_once()
	{
		var cat = await Catalogue.Seed(host);
		var repo = new ChecklistsRepo(await Catalogue.Http(host, UserRoles.ChecklistsRead, UserRoles.ChecklistsWrite));
		await repo.Create(cat.NewChecklist(cat.AreaA));
		var id = (await repo.GetList()).Single(x => x.TesteeDescription == cat.Testee).Id;
		var work = await repo.GetCheckpoints(id);
		// Both of area A's checkpoints fail, so closing gives 2.
		work.Checkpoints.ForEach(x => x.Response = ResponseType.Fail);
		await repo.UpdateCheckpoints(work);
		Assert.Equal(2, await repo.Close(id));

		var closed = await repo.GetCheckpoints(id);
		// These responses are changed only locally; the update below must be refused and leave the
		// stored answers untouched.
		closed.Checkpoints.ForEach(x => x.Response = ResponseType.Ok);
		Assert.Equal(HttpStatusCode.BadRequest, (await Assert.ThrowsAsync<HttpRequestException>(() => repo.Close(id))).StatusCode);
		Assert.Equal(HttpStatusCode.BadRequest, (await Assert.ThrowsAsync<HttpRequestException>(() => repo.UpdateCheckpoints(closed))).StatusCode);
		Assert.Equal(HttpStatusCode.BadRequest, (await Assert.ThrowsAsync<HttpRequestException>(async () => await repo.Update(await repo.GetById(id)))).StatusCode);
		// Deleting a closed checklist gives 403, unlike the other three refusals, which give 400.
		Assert.Equal(HttpStatusCode.Forbidden, (await Assert.ThrowsAsync<HttpRequestException>(() => repo.Delete(id))).StatusCode);

		// Still 2 defects, so the refused second close wrote none.
		Assert.Equal(2, await host.WithDb(async (db, _) => await db.Defects.CountAsync(d => d.Checkpoint!.ChecklistId == id)));
		Assert.All((await repo.GetCheckpoints(id)).Checkpoints, x => Assert.Equal(ResponseType.Fail, x.Response));
	}
}

/// <summary>Test host whose attachments go to a temporary folder.</summary>
public class InspectionHost : TestHost
{
	/// <summary>
	/// Each InspectionHost instance gets its own GUID-named folder under the temp path.
	/// </summary>
	public InspectionHost() => Settings["DocumentsPath"] = Path.Combine(Path.GetTempPath(), $"jalrevio-docs-{Guid.NewGuid():N}");
}

/// <summary>A file as the browser hands it to the upload.</summary>
public sealed class TestFile(string name, string contentType, byte[] data) : IBrowserFile
{
	public string Name => name;
	/// <summary>
	/// LastModified is the time of each read, not a fixed value.
	/// </summary>
	public DateTimeOffset LastModified => DateTimeOffset.Now;
	public long Size => data.Length;
	public string ContentType => contentType;
	/// <summary>
	/// Each call returns a new stream over the same bytes; maxAllowedSize and the token are not
	/// used.
	/// </summary>
	public Stream OpenReadStream(long maxAllowedSize = 512000, CancellationToken cancellationToken = default) => new MemoryStream(data);
}

/// <summary>
/// The catalogue a test needs (the test DB has none): a building scope with three areas and their questions
/// (question 1.2 of area A is detailed by sub-area D),
/// a building as testee and a person; each call makes its own rows.
/// </summary>
public record Catalogue(int ScopeId, int AreaA, int AreaB, int AreaC, int SubAreaD, int LocationId, int PersonId, string Testee, int? DepartmentId)
{
	/// <summary>
	/// Counter for distinct user names; Interlocked makes them pruefer1, pruefer2 and so on even
	/// under parallel calls.
	/// </summary>
	private static int _users;
	/// <summary>
	/// The cached value is the sign-in Task, so callers asking for the same key share one pending
	/// sign-in.
	/// </summary>
	private static readonly System.Collections.Concurrent.ConcurrentDictionary<(TestHost, int?, string), Task<HttpService>> _signedIn = new();

	public static Task<HttpService> Http(TestHost host, params string[] roles) => Http(host, null, roles);

	/// <summary>A signed-in user per host, department and roles (sign-ins are rate-limited per minute).</summary>
	public static Task<HttpService> Http(TestHost host, int? departmentId, params string[] roles)
		=> _signedIn.GetOrAdd((host, departmentId, string.Join(",", roles)), async _ =>
		{
			var client = await host.SignedInClient($"pruefer{Interlocked.Increment(ref _users)}", departmentId, roles);
			return new HttpService(client, new AnonHttpClient(host.CreateClient()));
		});

	public static Task<Catalogue> Seed(TestHost host, int? departmentId = null) => host.WithDb(async (db, _) =>
	{
		var scope = new AreaScope { Description = "Gebäude", Sort = 2, TesteeScope = TesteeScope.building, HasDerivedAreas = true };
		db.AreaScopes.Add(scope);
		await db.SaveChangesAsync();
		// Area and Question read scope.Id, so they only work after the save above has assigned it.
		// Sort comes from the area number ("2" gives 2).
		Area Area(string no, string text) => new() { No = no, Description = text, Scope = scope.Id, Sort = int.Parse(no), Version = "01.03" };
		Question Question(string no, string text) => new() { No = no, Text = text, Description = text, Hazard = "Verletzungsgefahr", Action = "Mangel beseitigen", Version = "01.03" };
		var (a, b, c) = (Area("1", "Flucht- und Rettungswege"), Area("2", "Büroarbeitsplätze"), Area("3", "Lager"));
		// Sub-area D shares area number 1 but has its own SubAreaNo 1a and an explicit Sort of 15.
		var d = new Area { No = "1", SubAreaNo = "1a", IsSubArea = true, Description = "Treppenhaus", Scope = scope.Id, Sort = 15, Version = "01.03" };
		db.Areas.AddRange(a, b, c, d);
		// Areas are saved before the questions so that d.Id is set when question 1.2 links to it.
		await db.SaveChangesAsync();
		var q11 = Question("1.1", "Sind die Fluchtwege gekennzeichnet?");
		q11.Glossary = [new GlossaryEntry { Word = "Fluchtweg", Description = "Weg ins Freie" }];
		var q12 = Question("1.2", "Sind die Fluchtwege frei?");
		// This link is what the work page follows when sub-area D is opened from checkpoint 1.2.
		q12.SubAreaId = d.Id;
		var q1a = Question("1a.1", "Ist das Treppenhaus rauchfrei?");
		q1a.Glossary = [new GlossaryEntry { Word = "Rauchabzug", Description = "Öffnung im Dach" }];
		db.AddRange(new AreasQuestions { Area = a, Question = q11 }, new AreasQuestions { Area = a, Question = q12 },
			new AreasQuestions { Area = b, Question = Question("2.1", "Ist der Bildschirm blendfrei?") },
			new AreasQuestions { Area = c, Question = Question("3.1", "Sind die Regale standsicher?") },
			new AreasQuestions { Area = d, Question = q1a });
		// A GUID makes each seeded testee name unique, which the tests use to find their own
		// checklist.
		var testee = $"Hauptgebäude {Guid.NewGuid():N}";
		var location = new Location { Description = testee, StreetAddress = "Hauptstraße 1", ZipAddress = "10115", CityAddress = "Berlin", DepartmentId = departmentId };
		var person = new Person { Lastname = "Müller", Firstname = "Anna", DepartmentId = departmentId };
		db.AddRange(location, person);
		await db.SaveChangesAsync();
		return new Catalogue(scope.Id, a.Id, b.Id, c.Id, d.Id, location.Id, person.Id, testee, departmentId);
	});

	/// <summary>What the create wizard sends for a building checklist over the given areas.</summary>
	public ChecklistDTO NewChecklist(params int[] areas) => new()
	{
		Scope = ScopeId, TesteeScope = TesteeScope.building, LocationId = LocationId, TesteeDescription = Testee,
		TesteeAddress = "Hauptstraße 1, 10115 Berlin", ResponsibleId = PersonId, DepartmentId = DepartmentId, TargetDate = DateTime.Today,
		Areas = [.. areas.Select(x => new ChecklistAreasDTO { AreaId = x })]
	};
}
