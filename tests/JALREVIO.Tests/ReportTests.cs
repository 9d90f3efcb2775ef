/*
 * Seeds one building with a paying office, three risk assessments (one per testee scope), an open
 * and a finished measure, defects, and picture files on disk. Each report is then fetched through
 * its download address and the PDF text is checked. ReportHost seeds lazily, on the first await of
 * Data, and keeps the resulting ids for every test in the class. Each download takes two requests:
 * an authenticated POST for a ticket, then an anonymous GET carrying that ticket. Further tests
 * cover unknown reports, missing ids, wrong origins, missing tickets and missing roles.
 */
using System.Data.Common;
using System.Net;
using System.Net.Http.Json;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using JALREVIO.Shared.Others;
using UglyToad.PdfPig;

namespace JALREVIO.Tests;

/// <summary>Test host with the data the PDF reports read: one building with its paying office, one
/// risk assessment per testee scope, an open and a finished measure.</summary>
public class ReportHost : TestHost
{
	/// <summary>
	/// Lazy makes Seed run once per host; every later await of Data gets the same task and ids.
	/// </summary>
	private readonly Lazy<Task<ReportData>> _data;

	/// <summary>Documents folder of this host; the reports read the pictures of checkpoints and measures from it.</summary>
	public string Documents { get; } = Path.Combine(Path.GetTempPath(), $"jalrevio-reports-{Guid.NewGuid():N}");

	/// <summary>
	/// The setting is stored before the program starts, so the report code finds the pictures in
	/// this host's temporary folder.
	/// </summary>
	public ReportHost()
	{
		_data = new(Seed);
		Settings["DocumentsPath"] = Documents;
	}

	public Task<ReportData> Data => _data.Value;

	/// <summary>
	/// The host is disposed first and the documents folder is removed afterwards, together with
	/// everything in it.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		if (disposing && Directory.Exists(Documents))
			Directory.Delete(Documents, true);
	}

	/// <summary>
	/// Saves in stages because later rows need generated ids: Area.Scope takes the scope id, and
	/// the paying office takes location.Id.
	/// </summary>
	private Task<ReportData> Seed() => WithDb(async (db, _) =>
	{
		var building = new AreaScope { Description = "Gebäude-GBU", Sort = 1, TesteeScope = TesteeScope.building, HasDerivedAreas = true };
		var office = new AreaScope { Description = "Geschäftsstellen-GBU", Sort = 2, TesteeScope = TesteeScope.payingoffice, HasDerivedAreas = true };
		var company = new AreaScope { Description = "Unternehmens-GBU", Sort = 3, TesteeScope = TesteeScope.organisation, HasDerivedAreas = true };
		db.AreaScopes.AddRange(building, office, company);
		// The scope ids exist only after this save, and the area below stores one of them.
		await db.SaveChangesAsync();

		var area = new Area { No = "1", Description = "Brandschutz", Scope = building.Id, Sort = 1 };
		var role = new MemberRole { Description = "Sicherheitsfachkraft" };
		var mueller = new Person { Lastname = "Müller", Firstname = "Anna", PrimaryRole = role };
		var schulz = new Person { Lastname = "Schulz", Firstname = "Bernd" };
		var location = new Location { Description = "Rathaus Nord", StreetAddress = "Marktplatz 1", ZipAddress = "12345", CityAddress = "Musterstadt", HasPayingOffice = true };
		// A second building first, so that location and paying office ids differ.
		db.AddRange(new Location { Description = "Lager Süd" }, area, role, mueller, schulz, location);
		await db.SaveChangesAsync();

		var payingOffice = new PayingOffice { Description = "Stadtkasse Nord", LocationId = location.Id, Responsible = schulz };
		// The safe names the headline's No "1" in Parents, which makes it a child of the headline.
		var headline = new PayingOfficeProperty { No = "1", Type = PayingOfficePropertyTypes.Headline, Tab = 1, Sort = 1, Description = "Kassenraum" };
		var safe = new PayingOfficeProperty { No = "1.1", Type = PayingOfficePropertyTypes.Fixed, Tab = 1, Sort = 2, Description = "Tresor vorhanden", Parents = "1" };
		payingOffice.PayingOfficesProperties.Add(new PayingOfficesProperties { Property = headline, Selected = true });
		payingOffice.PayingOfficesProperties.Add(new PayingOfficesProperties { Property = safe, Selected = true, Remark = "Zeitschloss" });
		db.Add(payingOffice);
		await db.SaveChangesAsync();

		// The three checklists differ only in number, scope and testee; all share dates, the
		// responsible person and the remark.
		Checklist NewChecklist(string no, AreaScope scope, string testee) => new()
		{
			No = no, State = ChecklistState.Working, Scope = scope.Id, TesteeDescription = testee, TesteeAddress = "Marktplatz 1",
			StartDate = new DateTime(2026, 3, 2), TargetDate = new DateTime(2026, 4, 30), Responsible = mueller, Remark = "Begehung mit Hausmeister"
		};
		var buildingCheck = NewChecklist("GBU-0815", building, "Rathaus Nord");
		buildingCheck.LocationId = location.Id;
		buildingCheck.ChecklistsMembers.Add(new ChecklistsMembers { Person = schulz, MemberRole = role });
		// A failed checkpoint with a hazard; the open measure's defect points to it.
		var exit = new Checkpoint { No = "1.1", Area = area, Description = "Notausgang frei zugänglich", Hazard = "Fluchtweg versperrt", Response = ResponseType.Fail };
		var extinguisher = new Checkpoint { No = "1.2", Area = area, Description = "Feuerlöscher geprüft", Response = ResponseType.Ok };
		buildingCheck.Checkpoints.AddRange([exit, extinguisher]);
		var officeCheck = NewChecklist("GBU-0816", office, "Stadtkasse Nord");
		officeCheck.PayingOfficeId = payingOffice.Id;
		var officeCheckpoint = new Checkpoint { No = "2.1", Area = area, Description = "Überfallmeldeanlage getestet", Response = ResponseType.Fail };
		officeCheck.Checkpoints.Add(officeCheckpoint);
		var companyCheck = NewChecklist("GBU-0817", company, "Musterstadt AG");
		var companyCheckpoint = new Checkpoint { No = "3.1", Area = area, Description = "Unterweisungen dokumentiert", Response = ResponseType.Fail };
		companyCheck.Checkpoints.Add(companyCheckpoint);
		db.Checklists.AddRange(buildingCheck, officeCheck, companyCheck);
		await db.SaveChangesAsync();

		// These links need the checklist ids, so they are set after the checklists are saved.
		location.LastChecklistId = buildingCheck.Id;
		location.PayingOfficeLastChecklistId = officeCheck.Id;
		// The fixed id 1 is the id the report test passes for the organisation defect list.
		db.Company.Add(new Company { Id = 1, Description = "Musterstadt AG", LastChecklistId = companyCheck.Id });

		// Open measure in the building scope, with a target date and no finish data; the open list
		// must show its number.
		var openMeasure = new Measure
		{
			No = "M-4711", State = MeasureState.Initial, Scope = building.Id, LocationId = location.Id, TesteeDescription = "Rathaus Nord",
			Measurement = "Fluchtweg räumen und kennzeichnen", Responsible = mueller, Executor = schulz, TargetDate = new DateTime(2026, 5, 15)
		};
		openMeasure.Defects.Add(new Defect { No = "D-1001", State = DefectState.Measure, Scope = building.Id, Checkpoint = exit, LocationId = location.Id, TesteeDescription = "Rathaus Nord" });
		// A measure with a finish date and a finishing person; the finished list must show M-4712.
		var finishedMeasure = new Measure
		{
			No = "M-4712", State = MeasureState.Defined, Scope = office.Id, PayingOfficeId = payingOffice.Id, TesteeDescription = "Stadtkasse Nord",
			Measurement = "Überfallmelder neu verdrahtet", FinishedResponsible = schulz, FinishedDate = new DateTime(2026, 4, 1)
		};
		finishedMeasure.Defects.Add(new Defect { No = "D-1002", State = DefectState.Closed, Scope = office.Id, Checkpoint = officeCheckpoint, PayingOfficeId = payingOffice.Id, TesteeDescription = "Stadtkasse Nord" });
		db.Measures.AddRange(openMeasure, finishedMeasure);
		openMeasure.MeasuresFileEntries.Add(new MeasuresFileEntries { FileEntry = Picture("Measures/ID0000000001/fluchtweg.png", "Foto Fluchtweg") });
		exit.CheckpointsFileEntries.Add(new CheckpointsFileEntries { FileEntry = Picture("Checkpoints/ID0000000001/notausgang.png", "Foto Notausgang") });
		// A company defect with no measure, reached only through the organisation defect list.
		db.Defects.Add(new Defect { No = "D-1003", State = DefectState.New, Scope = company.Id, Checkpoint = companyCheckpoint, TesteeDescription = "Musterstadt AG" });
		await db.SaveChangesAsync();

		// Only the ids the report addresses need are handed to the tests.
		return new ReportData(location.Id, buildingCheck.Id, openMeasure.Id);
	});

	/// <summary>A small picture in the tenant's documents, without the reduced variant the report makes.</summary>
	private FileEntry Picture(string storageLocation, string description)
	{
		// T01 is the tenant number TestTenantService gives, so the file lands where the program
		// looks for tenant documents.
		var file = Path.Combine(Documents, "T01", storageLocation);
		Directory.CreateDirectory(Path.GetDirectoryName(file)!);
		// An 8 by 8 bitmap is encoded as PNG so the report has a real image to embed.
		using (var bitmap = new SkiaSharp.SKBitmap(8, 8))
		using (var png = SkiaSharp.SKImage.FromBitmap(bitmap).Encode(SkiaSharp.SKEncodedImageFormat.Png, 100))
			File.WriteAllBytes(file, png.ToArray());
		return new FileEntry { StorageLocation = storageLocation, Description = description, FileType = "image/png", DisplayFilename = Path.GetFileName(file) };
	}
}

/// <summary>
/// Ids the tests put into report addresses: building, building checklist and open measure.
/// </summary>
public record ReportData(int LocationId, int ChecklistId, int MeasureId);

/// <summary>PDF reports: the client's report addresses with a download ticket, through the running program.</summary>
public class ReportTests(ReportHost host) : IClassFixture<ReportHost>
{
	static ReportTests()
	{
		// The Total report's SqlDataSource names the SQL Server provider; on the test database SQLite answers for it.
		DbProviderFactories.RegisterFactory("Microsoft.Data.SqlClient", Microsoft.Data.Sqlite.SqliteFactory.Instance);
	}

	/// <summary>
	/// One read role for each kind of report data, so the reader passes every report check.
	/// </summary>
	private static readonly string[] ReadRoles = [UserRoles.MasterdataRead, UserRoles.PayingOfficesRead,
		UserRoles.ChecklistsRead, UserRoles.DefectsRead, UserRoles.MeasuresRead];

	/// <summary>
	/// xUnit creates a new class instance for each test, so this cache lives for one test only.
	/// </summary>
	private HttpClient? _reader;

	/// <summary>What the client does: a ticket by authenticated POST, then a plain GET of the report address with it.</summary>
	private async Task<HttpResponseMessage> Download(HttpClient client, string url)
	{
		// The POST has no body; the answer is the ticket as a JSON string.
		var ticket = await (await client.PostAsync("api/DownloadTicket", null)).Content.ReadFromJsonAsync<string>();
		// A fresh client without a bearer header, so only the ticket can grant access. The address
		// already has a query, hence the ampersand, and the ticket is escaped for the query
		// string.
		return await host.CreateClient().GetAsync($"{url}&ticket={Uri.EscapeDataString(ticket!)}");
	}

	/// <summary>
	/// A unique name per call, since each test instance creates its own reader user in the shared
	/// database.
	/// </summary>
	private async Task<HttpClient> Reader() => _reader ??= await host.SignedInClient($"leser{Guid.NewGuid():N}", null, ReadRoles);

	public static TheoryData<string, string, string> Reports => new()
	{
		// report name, origin (id from the seeded data), text the PDF must hold
		{ "TotalReport", "building", "GBU-0815" },
		{ "TotalReport", "payingoffice", "GBU-0816" },
		{ "TotalReport", "organisation", "GBU-0817" },
		{ "ChecklistReport", "checklist", "Foto Notausgang" },
		{ "ChecklistEdit", "checklist", "Sicherheitsfachkraft" },
		{ "PayingOfficeReport", "payingoffice", "Tresor vorhanden" },
		{ "MeasureReport", "", "Foto Fluchtweg" },
		{ "OpenMeasureList", "", "M-4711" },
		{ "FinishedMeasureList", "", "M-4712" },
		{ "ChecklistDefects", "checklist", "D-1001" },
		{ "ChecklistDefects", "building", "zu Gebäude Rathaus Nord" },
		{ "ChecklistDefects", "payingoffice", "D-1002" },
		{ "ChecklistDefects", "organisation", "D-1003" },
	};

	[Theory]
	[MemberData(nameof(Reports))]
	public async Task Report_is_a_pdf_holding_its_data(string reportName, string origin, string expected)
	{
		var data = await host.Data;
		// For example, ChecklistDefects with building uses LocationId; ChecklistDefects with
		// organisation uses company 1; TotalReport with organisation and both measure lists use
		// -1; PayingOfficeReport falls through to LocationId.
		int id = reportName switch
		{
			"ChecklistReport" or "ChecklistEdit" => data.ChecklistId,
			"MeasureReport" => data.MeasureId,
			"OpenMeasureList" or "FinishedMeasureList" => -1,
			_ when origin == "checklist" => data.ChecklistId,
			_ when origin == "organisation" => reportName == "TotalReport" ? -1 : 1,
			_ => data.LocationId
		};

		var answer = await Download(await Reader(), new ReportsRepo().GetReportUrl(reportName, id, origin));

		Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
		Assert.Equal("application/pdf", answer.Content.Headers.ContentType?.MediaType);
		using var pdf = PdfDocument.Open(await answer.Content.ReadAsByteArrayAsync());
		// Words are joined with spaces across all pages, so expected phrases such as "zu Gebäude
		// Rathaus Nord" match however the PDF splits its lines.
		var text = string.Join(" ", pdf.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))));
		Assert.Contains(expected, text);
	}

	[Fact]
	public async Task Unknown_report_missing_id_or_wrong_origin_gives_the_error_answer()
	{
		// Seeding first means the answers below depend only on the address, not on an empty
		// database.
		await host.Data;
		var reader = await Reader();

		var unknown = await Download(reader, "api/Reports/Measure?reportName=Unbekannt&measureId=1");
		Assert.Equal(HttpStatusCode.BadRequest, unknown.StatusCode);
		Assert.Equal("Report 'Unbekannt' is not supported", await unknown.Content.ReadAsStringAsync());

		// No checklist id in the address gives 404 rather than 400.
		var missing = await Download(reader, "api/Reports/Checklist?reportName=ChecklistEdit");
		Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);

		// The checklist origin is valid for other reports but not for the total report.
		var wrongOrigin = await Download(reader, new ReportsRepo().GetReportUrl("TotalReport", 1, "checklist"));
		Assert.Equal(HttpStatusCode.BadRequest, wrongOrigin.StatusCode);
		Assert.Equal("Unknown origin checklist for total report generation", await wrongOrigin.Content.ReadAsStringAsync());
	}

	[Fact]
	public async Task Report_needs_a_ticket_and_the_roles_of_the_report()
	{
		// Chosen because the measure lists need no id and no origin.
		var url = new ReportsRepo().GetReportUrl("OpenMeasureList");

		// No ticket and no token gives 401.
		var noTicket = await host.CreateClient().GetAsync(url);
		Assert.Equal(HttpStatusCode.Unauthorized, noTicket.StatusCode);

		// A bearer token alone does not open the ticket scheme.
		var bearerOnly = await (await Reader()).GetAsync(url);
		Assert.Equal(HttpStatusCode.Unauthorized, bearerOnly.StatusCode);

		// Roles are checked per report; the defect list asks one more role by origin.
		var data = await host.Data;
		// The user has no measure read role, so the open measure list is forbidden.
		var limited = await host.SignedInClient("ohneMassnahmen", null, UserRoles.MasterdataRead, UserRoles.DefectsRead, UserRoles.ChecklistsRead);
		Assert.Equal(HttpStatusCode.Forbidden, (await Download(limited, url)).StatusCode);
		// The checklist origin of the defect list works with these three roles; the building
		// origin asks for a role this user lacks.
		Assert.Equal(HttpStatusCode.OK, (await Download(limited, new ReportsRepo().GetReportUrl("ChecklistDefects", data.ChecklistId, "checklist"))).StatusCode);
		Assert.Equal(HttpStatusCode.Forbidden, (await Download(limited, new ReportsRepo().GetReportUrl("ChecklistDefects", data.LocationId, "building"))).StatusCode);
	}
}
