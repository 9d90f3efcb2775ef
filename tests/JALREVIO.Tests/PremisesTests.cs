/*
 * Tests companies, buildings (locations), paying offices and file handling through the running
 * server, mostly via the client repository classes over an HttpService built from the test client,
 * then checks results with later API calls or by reading the database directly. The shared Host
 * fixture inserts a small catalogue once, on the first Writer call: area scopes, areas, categories
 * and paying-office properties with fixed ids that the tests refer to. It also gives the memory
 * cache a settable TestClock, so that ticket expiry can be tested, and adds an interceptor that
 * turns SQLite foreign key failures into SqlException number 547, the error the program reads.
 * Because the fixture is shared, most tests create their own buildings and reuse company 1, while
 * one test needing an untouched database starts its own TestHost.
 */
using System.Data.Common;
using System.Net;
using System.Net.Http.Json;
using System.Reflection;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using JALREVIO.Shared.Others;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Data.SqlClient;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Internal;
using SkiaSharp;

namespace JALREVIO.Tests;

/// <summary>Company, buildings, paying offices and attachments, through the running program.</summary>
public class PremisesTests(PremisesTests.Host host) : IClassFixture<PremisesTests.Host>
{
	/// <summary>Test host with its own documents folder, a small catalogue and a user for these jobs.</summary>
	public class Host : TestHost
	{
		/// <summary>
		/// The path is fixed when the fixture is built and handed to the program as DocumentsPath
		/// by the constructor.
		/// </summary>
		public string Documents { get; } = Path.Combine(Path.GetTempPath(), $"jalrevio-docs-{Guid.NewGuid():N}");
		/// <summary>
		/// Holds the first Writer task, so the catalogue is inserted and the user signed in only
		/// once per fixture.
		/// </summary>
		private Task<HttpClient>? _writer;

		/// <summary>
		/// The cache reads time from this clock; moving UtcNow forward ages cached entries such as
		/// download tickets, and the change stays for the rest of the fixture.
		/// </summary>
		public TestClock Clock { get; } = new();

		public Host() => Settings["DocumentsPath"] = Documents;

		protected override void ConfigureWebHost(IWebHostBuilder builder)
		{
			// Base configuration runs first; ConfigureTestServices then applies after the
			// program's own service registrations, so these settings take effect.
			base.ConfigureWebHost(builder);
			builder.ConfigureTestServices(services =>
			{
				services.Configure<MemoryCacheOptions>(o => o.Clock = Clock);
				// Every command of the test database context goes through the interceptor below.
				services.ConfigureDbContext<TestDbContext>(o => o.AddInterceptors(new ForeignKeyErrorAsOnSqlServer()));
			});
		}

		/// <summary>Signed in with the master data and paying office roles; the catalogue is inserted on first use.</summary>
		public Task<HttpClient> Writer() => _writer ??= Start();

		private async Task<HttpClient> Start()
		{
			// Explicit ids keep the references between scopes, areas, categories and properties
			// stable and let the tests name them directly.
			await WithDb(async (db, _) =>
			{
				// Scopes 1 to 3 derive areas from what is chosen; scope 4 does not, so its area 13
				// is never included for a building.
				db.AreaScopes.AddRange(
					new AreaScope { Id = 1, Description = "Gebäude", TesteeScope = TesteeScope.building, HasDerivedAreas = true },
					new AreaScope { Id = 2, Description = "Organisation", TesteeScope = TesteeScope.organisation, HasDerivedAreas = true },
					new AreaScope { Id = 3, Description = "Geschäftsstelle", TesteeScope = TesteeScope.payingoffice, HasDerivedAreas = true },
					new AreaScope { Id = 4, Description = "Gebäude (frei)", TesteeScope = TesteeScope.building, HasDerivedAreas = false });
				db.Areas.AddRange(
					new Area { Id = 10, Version = "01.03", No = "10", Description = "Brandschutz", Scope = 1, Sort = 1 },
					new Area { Id = 11, Version = "01.03", No = "11", Description = "Verkehrswege", Scope = 1, Sort = 2 },
					new Area { Id = 12, Version = "01.03", No = "12", Description = "Aufzüge", Scope = 1, Sort = 3 },
					new Area { Id = 13, Version = "01.03", No = "13", Description = "Sonderbereich", Scope = 4, Sort = 4 },
					new Area { Id = 20, Version = "01.03", No = "20", Description = "Betriebsärztliche Betreuung", Scope = 2, Sort = 5 },
					new Area { Id = 21, Version = "01.03", No = "21", Description = "Erste Hilfe", Scope = 2, Sort = 6 },
					new Area { Id = 31, Version = "01.03", No = "31", Description = "Schalterraum", Scope = 3, Sort = 7 },
					new Area { Id = 32, Version = "01.03", No = "32", Description = "Cash-Center", Scope = 3, Sort = 8 },
					new Area { Id = 35, Version = "01.03", No = "35", Description = "SB-Zone", Scope = 3, Sort = 9 },
					new Area { Id = 36, Version = "01.03", No = "36", Description = "Geldautomat", Scope = 3, Sort = 10 });
				// ForLocations and ForCompanies decide which category list each category appears
				// in: 100 and 101 for buildings, 200 for companies.
				db.Categories.AddRange(
					new Category { Id = 100, Version = "01.03", Description = "Brandmeldeanlage", Type = CategoryTypes.FireProtection, ForLocations = true, AreaId = 10 },
					new Category { Id = 101, Version = "01.03", Description = "Aufzug", Type = CategoryTypes.Facility, ForLocations = true, AreaId = 12 },
					new Category { Id = 200, Version = "01.03", Description = "Betriebsarzt", Type = CategoryTypes.Function, ForCompanies = true, AreaId = 20 });
				// Property 303 names 2.1, the No of 302, as its parent. Property 301 carries the
				// cash-center area 32, and property 300 is of type Fixed.
				db.PayingOfficePropertyCatalog.AddRange(
					new PayingOfficeProperty { Id = 300, Version = "01.03", No = "1", Type = PayingOfficePropertyTypes.Fixed, Description = "Schalter", AreaId = 31, Sort = 1 },
					new PayingOfficeProperty { Id = 301, Version = "01.03", No = "32", Type = PayingOfficePropertyTypes.Option, Description = "Cash-Center", AreaId = 32, Sort = 2 },
					new PayingOfficeProperty { Id = 302, Version = "01.03", No = "2.1", Type = PayingOfficePropertyTypes.Option, Description = "SB-Zone", AreaId = 35, Sort = 3 },
					new PayingOfficeProperty { Id = 303, Version = "01.03", No = "2.1.1", Parents = "2.1", Type = PayingOfficePropertyTypes.Option, Description = "Geldautomat", AreaId = 36, Sort = 4 });
				return await db.SaveChangesAsync();
			});
			// The user gets master data and paying office roles but no department.
			return await SignedInClient("Objektpflege", null, "MasterdataRead", "MasterdataWrite", "PayingOfficesRead", "PayingOfficesWrite");
		}
	}

	public class TestClock : ISystemClock
	{
		/// <summary>
		/// Starts at the real current time and only moves when a test sets it.
		/// </summary>
		public DateTimeOffset UtcNow { get; set; } = DateTimeOffset.UtcNow;
	}

	/// <summary>
	/// Where SQL Server answers a foreign key violation with error 547 (read by the program), SQLite, the SQL Server
	/// stand-in, raises its own error; this turns the one into the other.
	/// </summary>
	private sealed class ForeignKeyErrorAsOnSqlServer : DbCommandInterceptor
	{
		/// <summary>
		/// When the SQLite failure carries the matched extended code, the thrown SqlException
		/// replaces the original error; any other failure is left untouched.
		/// </summary>
		public override Task CommandFailedAsync(DbCommand command, CommandErrorEventData eventData, CancellationToken cancellationToken = default)
			=> eventData.Exception is SqliteException { SqliteExtendedErrorCode: 787 } ? throw SqlServerError(547, eventData.Exception.Message) : Task.CompletedTask;

		private static SqlException SqlServerError(int number, string message)
		{
			// SqlError, SqlErrorCollection and the SqlException factory are not public, so they
			// are reached through reflection.
			const BindingFlags Internal = BindingFlags.NonPublic | BindingFlags.Instance;
			// The constructor with the fewest parameters is used. Parameter 0 gets the error
			// number and parameter 4 the message; every other string gets an empty string, value
			// types their default, and the rest null.
			var ctor = typeof(SqlError).GetConstructors(Internal).OrderBy(c => c.GetParameters().Length).First();
			var error = ctor.Invoke(ctor.GetParameters().Select((p, i) => i switch
			{
				0 => number,
				4 => message,
				_ => p.ParameterType == typeof(string) ? "" : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null,
			}).ToArray());
			// The collection is built through its non-public parameterless constructor and filled
			// through its internal Add.
			var errors = (SqlErrorCollection)Activator.CreateInstance(typeof(SqlErrorCollection), nonPublic: true)!;
			typeof(SqlErrorCollection).GetMethod("Add", Internal)!.Invoke(errors, [error]);
			// The static factory builds the exception from the collection and an empty string.
			return (SqlException)typeof(SqlException).GetMethod("CreateException", BindingFlags.NonPublic | BindingFlags.Static,
				[typeof(SqlErrorCollection), typeof(string)])!.Invoke(null, [errors, ""])!;
		}
	}

	/// <summary>
	/// The same signed-in client serves as both the normal and the anonymous client of HttpService.
	/// </summary>
	private static HttpService Service(HttpClient client) => new(client, new AnonHttpClient(client));

	private async Task<LocationDTO> NewLocation(HttpClient client, string name, params int[] categories)
	{
		// Every building made here has a paying office and a cash center; the given category ids
		// become join rows.
		var dto = new LocationDTO { Description = name, HasPayingOffice = true, HasCashCenter = true,
			LocationsCategories = categories.Select(c => new LocationsCategories { CategoryId = c }).ToList() };
		return await new LocationsRepo(Service(client)).Create(dto);
	}

	/// <summary>
	/// Sorted so that area lists compare the same whatever order the server returns.
	/// </summary>
	private static int[] Ids(IEnumerable<IncludedAreaDTO> areas) => areas.Select(a => a.Id).Order().ToArray();

	[Fact]
	public async Task Company_edit_saves_categories_and_attachments_and_refuses_an_empty_name()
	{
		var client = await host.Writer();
		var repo = new CompaniesRepo(Service(client));
		var company = await repo.GetById(1);
		// Only category 200 is marked ForCompanies.
		Assert.Equal(200, Assert.Single(await repo.GetAllCategories()).Id);

		company.Description = "Stadtsparkasse";
		company.CompaniesCategories = [new CompaniesCategories { CompanyId = 1, CategoryId = 200 }];
		var upload = await new FileRepo(Service(client)).SendFile(new TestFile("Organigramm.pdf", "application/pdf", [1, 2, 3]));
		company.CompaniesFileEntries = [new CompaniesFileEntries { CompanyId = 1, FileEntry = new FileEntry { DisplayFilename = upload.DisplayFilename, StorageLocation = upload.StorageLocation, FileType = upload.FileType } }];
		await repo.Update(company);

		var saved = await repo.GetById(1);
		Assert.Equal("Stadtsparkasse", saved.Description);
		Assert.Equal(200, Assert.Single(saved.CompaniesCategories).CategoryId);
		// The attachment is moved into a per-company folder named ID plus the id padded to ten
		// digits, so company 1 becomes ID0000000001.
		Assert.StartsWith(Path.Combine("Companies", "ID0000000001"), Assert.Single(saved.CompaniesFileEntries).FileEntry!.StorageLocation);

		saved.Description = "";
		// Sent raw instead of through the repository so that the status code can be checked.
		Assert.Equal(HttpStatusCode.BadRequest, (await client.PutAsJsonAsync("api/Companies/1", saved, TestHost.Json)).StatusCode);
	}

	[Fact]
	public async Task Department_bound_user_saves_the_empty_company_record_offered_for_the_department()
	{
		// A new host with its own database, so no catalogue and no edits from other tests; await
		// using disposes it at the end.
		await using var fresh = new TestHost();
		var department = await fresh.WithDb(async (db, _) =>
		{
			var north = new Department { Description = "Nord" };
			db.Departments.Add(north);
			await db.SaveChangesAsync();
			return north.Id;
		});
		// This user is bound to the new department.
		var repo = new CompaniesRepo(Service(await fresh.SignedInClient("stammdaten", department, UserRoles.MasterdataRead, UserRoles.MasterdataWrite)));
		var company = await repo.GetById(1);
		// The company record offered to a department-bound user already carries that department.
		Assert.Equal(department, company.DepartmentId);

		company.Description = "Stadtsparkasse Nord";
		await repo.Update(company);
		Assert.Equal("Stadtsparkasse Nord", (await repo.GetById(1)).Description);
	}

	[Fact]
	public async Task Building_is_created_listed_edited_and_deleted_and_a_nameless_one_is_refused()
	{
		var client = await host.Writer();
		var repo = new LocationsRepo(Service(client));
		// Only the ForLocations categories are offered for buildings.
		Assert.Equal([100, 101], (await repo.GetAllCategories()).Select(c => c.Id).Order());

		var created = await NewLocation(client, "Hauptstelle Markt 1", 100);
		var row = (await repo.GetIndexList()).Single(x => x.Id == created.Id);
		// The index row lists the descriptions of the building's fire-protection categories.
		Assert.Equal("Brandmeldeanlage", row.FireProtectionDescriptions);

		var loc = await repo.GetById(created.Id);
		loc.CityAddress = "Musterstadt";
		loc.LocationsCategories = [new LocationsCategories { LocationId = loc.Id, CategoryId = 101 }];
		await repo.Update(loc);
		row = (await repo.GetIndexList()).Single(x => x.Id == created.Id);
		// After category 100 is swapped for 101, the facility list shows the lift and the
		// fire-protection list is empty.
		Assert.Equal(("Musterstadt", "Aufzug", ""), (row.CityAddress, row.FacilitiesDescriptions, row.FireProtectionDescriptions));

		await repo.Delete(created.Id);
		Assert.DoesNotContain(await repo.GetIndexList(), x => x.Id == created.Id);

		var answer = await client.PostAsJsonAsync("api/Locations", new LocationDTO { Description = "" }, TestHost.Json);
		Assert.Equal(HttpStatusCode.BadRequest, answer.StatusCode);
	}

	[Fact]
	public async Task Paying_office_is_created_by_building_listed_edited_and_deleted_from_the_list()
	{
		var client = await host.Writer();
		var repo = new PayingOfficeRepo(Service(client));
		var first = await NewLocation(client, "Filiale Bahnhof");
		var second = await NewLocation(client, "Filiale Rathaus");

		// Edit by building: with no office yet the building's data and the catalogue come back.
		var po = await repo.GetByLocationId(second.Id);
		// Id 0 means no office is saved yet; the description is taken from the building.
		Assert.Equal((0, "Filiale Rathaus"), (po.Id, po.Description));
		Assert.Equal([300, 301, 302, 303], po.Properties.Select(p => p.Id).Order());
		await repo.Create(po);
		await repo.Create(await repo.GetByLocationId(first.Id));
		// GetEmpty also offers all four catalogue properties.
		Assert.Equal([300, 301, 302, 303], (await repo.GetEmpty()).Properties.Select(p => p.Id).Order());

		var list = await repo.GetList();
		var item = list.Single(x => x.LocationId == first.Id);
		po = await repo.GetById(item.Id);
		po.Remark = "Tresor im Keller";
		await repo.Update(po);
		Assert.Equal("Tresor im Keller", (await repo.GetByLocationId(first.Id)).Remark);

		// What PayingOfficeIndex.onDeleteRow sends for the list entry: exactly that office goes.
		await repo.Delete(item.LocationId!.Value);
		list = await repo.GetList();
		Assert.DoesNotContain(list, x => x.LocationId == first.Id);
		Assert.Contains(list, x => x.LocationId == second.Id);
		// A second delete for the same building finds no office left.
		Assert.Equal(HttpStatusCode.NotFound, (await client.DeleteAsync($"api/PayingOffice/{first.Id}")).StatusCode);
	}

	[Fact]
	public async Task Image_is_uploaded_shown_as_small_jpeg_and_downloaded_with_a_ticket()
	{
		var client = await host.Writer();
		var http = Service(client);
		var files = new FileRepo(http);
		// A 3000 by 1000 PNG gives an exact 3:1 shape for checking the scaled variant.
		var upload = await files.SendFile(new TestFile("Luftbild.png", "image/png", Png(3000, 1000)));
		Assert.True(upload.Uploaded);
		// Fresh uploads stay under incoming until a record that uses them is saved.
		Assert.StartsWith("incoming", upload.StorageLocation);

		var loc = await NewLocation(client, "Filiale Nord");
		loc.LocationsFileEntries.Add(new LocationsFileEntries { LocationId = loc.Id, FileEntry = new FileEntry { DisplayFilename = upload.DisplayFilename, StorageLocation = upload.StorageLocation, FileType = upload.FileType } });
		await new LocationsRepo(http).Update(loc);
		var file = Assert.Single((await new LocationsRepo(http).GetById(loc.Id)).LocationsFileEntries).FileEntry!;

		// Moved from incoming on save; the small variant has at most 2400 px and is a JPEG.
		Assert.EndsWith("_small.png", file.Variant1StorageLocation);
		using var image = SKCodec.Create(await files.GetFileStream(new FileEntry { StorageLocation = file.Variant1StorageLocation }));
		// Scaling 3000 down to 2400 is a factor of 0.8, which turns the height of 1000 into 800.
		Assert.Equal((SKEncodedImageFormat.Jpeg, 2400, 800), (image.EncodedFormat, image.Info.Width, image.Info.Height));

		// The ticket is asked for by the signed-in client and then used by a client without
		// sign-in.
		var ticket = (await http.Post<object, string>("api/DownloadTicket", null!)).Response;
		var download = await host.CreateClient().GetAsync($"{files.GetDownloadUrl(file)}&ticket={Uri.EscapeDataString(ticket)}");
		Assert.Equal(HttpStatusCode.OK, download.StatusCode);
		// The download returns the original bytes, not the small variant; encoding the same bitmap
		// twice gives the same bytes.
		Assert.Equal(Png(3000, 1000), await download.Content.ReadAsByteArrayAsync());

		// A storage location that climbs out of the folder with "../" is refused.
		Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("api/File/GetFile?storageLocation=..%2F..%2Fjalrevio.lic")).StatusCode);
	}

	[Fact]
	public async Task Areas_are_derived_from_the_chosen_categories_within_scopes_with_derived_areas()
	{
		var client = await host.Writer();
		// Reads the areas the select list reports for one building.
		async Task<int[]> BuildingAreas(int id) => Ids((await new LocationsRepo(Service(client)).GetSelectList()).Single(x => x.Id == id).IncludedAreas);

		// 10 comes with category 100, 11 has no category; 12 needs category 101, 13's scope derives nothing.
		var loc = await NewLocation(client, "Verwaltung", 100);
		Assert.Equal(new[] { 10, 11 }, await BuildingAreas(loc.Id));
		loc.LocationsCategories = [];
		await new LocationsRepo(Service(client)).Update(loc);
		// With no categories chosen, only the area that needs none remains.
		Assert.Equal(new[] { 11 }, await BuildingAreas(loc.Id));

		var companies = new CompaniesRepo(Service(client));
		// The company catalogue offers only the organisation-scope areas 20 and 21.
		Assert.Equal(new[] { 20, 21 }, Ids(await companies.GetAllCatalogAreas()));
		var company = await companies.GetById(1);
		company.Description = "Stadtsparkasse";
		company.CompaniesCategories = [];
		await companies.Update(company);
		// Without category 200, area 20 drops out.
		Assert.Equal(new[] { 21 }, Ids((await companies.GetById(1)).IncludedAreas));
		company.CompaniesCategories = [new CompaniesCategories { CompanyId = 1, CategoryId = 200 }];
		await companies.Update(company);
		Assert.Equal(new[] { 20, 21 }, Ids((await companies.GetById(1)).IncludedAreas));
	}

	[Fact]
	public async Task Paying_office_gets_the_area_of_a_selected_child_property_only_under_its_selected_parent()
	{
		var client = await host.Writer();
		var repo = new PayingOfficeRepo(Service(client));
		var loc = await NewLocation(client, "Filiale Markt");
		// Creates the office on the first call, while Id is still 0, and updates it after that;
		// then reads the office's area ids straight from the database.
		async Task<int[]> Save(bool parent, bool child)
		{
			var po = await repo.GetByLocationId(loc.Id);
			po.Properties.Single(p => p.Id == 302).Selected = parent;
			po.Properties.Single(p => p.Id == 303).Selected = child;
			if (po.Id == 0) await repo.Create(po); else await repo.Update(po);
			var id = (await repo.GetByLocationId(loc.Id)).Id;
			return await host.WithDb(async (db, _) => await db.PayingOfficesAreas.Where(x => x.PayingOfficeId == id).Select(x => x.AreaId).Order().ToArrayAsync());
		}

		// The child 303 alone brings no area. 31 comes from the Fixed property and 32 from the
		// cash center the building has.
		Assert.Equal(new[] { 31, 32 }, await Save(parent: false, child: true));
		// With its parent 302 selected, the child adds area 36 besides the parent's 35.
		Assert.Equal(new[] { 31, 32, 35, 36 }, await Save(parent: true, child: true));
		// Clearing the child removes 36 and keeps the parent's 35.
		Assert.Equal(new[] { 31, 32, 35 }, await Save(parent: true, child: false));
	}

	[Fact]
	public async Task Building_flags_and_cash_center_follow_its_paying_office()
	{
		var client = await host.Writer();
		var locations = new LocationsRepo(Service(client));
		var repo = new PayingOfficeRepo(Service(client));
		var loc = await NewLocation(client, "Filiale Süd");
		async Task<(bool, bool)> Flags()
		{
			var row = (await locations.GetIndexList()).Single(x => x.Id == loc.Id);
			return (row.HasPayingOffice, row.IsPayingOfficeValid);
		}
		// A new building has a paying office flag but is not valid until an office is saved.
		Assert.Equal((true, false), await Flags());

		// The cash-center property (area No 32) follows the building, whatever the client sends.
		var po = await repo.GetByLocationId(loc.Id);
		// Property 301 comes preselected because the building has a cash center.
		Assert.True(po.Properties.Single(p => p.Id == 301).Selected);
		po.Properties.Single(p => p.Id == 301).Selected = false;
		await repo.Create(po);
		Assert.Equal((true, true), await Flags());
		// The office was sent with 301 cleared, yet it is saved as selected.
		Assert.True((await repo.GetByLocationId(loc.Id)).Properties.Single(p => p.Id == 301).Selected);

		loc = await locations.GetById(loc.Id);
		loc.HasCashCenter = false;
		await locations.Update(loc);
		// Clearing HasCashCenter on the building clears property 301 on its office.
		Assert.False((await repo.GetByLocationId(loc.Id)).Properties.Single(p => p.Id == 301).Selected);

		await repo.Delete(loc.Id);
		// Deleting the office makes the building invalid again, while its flag stays set.
		Assert.Equal((true, false), await Flags());
	}

	[Fact]
	public async Task Building_that_checklists_refer_to_is_not_deleted()
	{
		var client = await host.Writer();
		var loc = await NewLocation(client, "Lager");
		await host.WithDb(async (db, _) =>
		{
			// The checklist is inserted directly, so the building is referred to by another table.
			db.Checklists.Add(new Checklist { No = "GBU-1", Version = "01.03", LocationId = loc.Id });
			return await db.SaveChangesAsync();
		});

		var answer = await client.DeleteAsync($"api/Locations/{loc.Id}");
		Assert.Equal(HttpStatusCode.Conflict, answer.StatusCode);
		// The delete fails on the foreign key, which the interceptor reports as error 547, and the
		// body names the table that refers to the building.
		Assert.Equal("Checklists", await answer.Content.ReadAsStringAsync());
		Assert.Equal(HttpStatusCode.OK, (await client.GetAsync($"api/Locations/{loc.Id}")).StatusCode);
	}

	[Fact]
	public async Task Upload_stores_one_file_per_request_and_no_empty_one()
	{
		var client = await host.Writer();
		// An empty part followed by a one-byte part.
		using var form = new MultipartFormDataContent
		{
			{ new ByteArrayContent([]), "files", "leer.txt" },
			{ new ByteArrayContent([1]), "files", "zweite.txt" },
		};
		var answer = await client.PostAsync("api/File", form);
		// The request itself succeeds with 201 even though neither file is stored.
		Assert.Equal(HttpStatusCode.Created, answer.StatusCode);
		var results = (await answer.Content.ReadFromJsonAsync<List<UploadResult>>(TestHost.Json))!;
		// The first part fails for zero length, and the second is still refused as over the
		// one-file limit, so the empty part counts toward that limit.
		Assert.Equal([(false, ErrorFileUpload.LengthZero), (false, ErrorFileUpload.MaxAllowedFilesExceeded)], results.Select(r => (r.Uploaded, r.ErrorCode)));
		Assert.All(results, r => Assert.Null(r.StorageLocation));
	}

	[Fact]
	public async Task Download_needs_a_fresh_ticket_from_the_same_host()
	{
		var client = await host.Writer();
		var http = Service(client);
		var upload = await new FileRepo(http).SendFile(new TestFile("Hausordnung.txt", "text/plain", [65, 66]));
		var url = "api/File/GetDownload?storageLocation=" + Uri.EscapeDataString(upload.StorageLocation);
		async Task<HttpStatusCode> Download(string ticket, string hostName = "localhost")
		{
			using var request = new HttpRequestMessage(HttpMethod.Get, $"{url}&ticket={ticket}");
			// The Host header is set by hand to test tickets against another host name.
			request.Headers.Host = hostName;
			return (await host.CreateClient().SendAsync(request)).StatusCode;
		}

		Assert.Equal(HttpStatusCode.Unauthorized, await Download(""));
		var ticket = (await http.Post<object, string>("api/DownloadTicket", null!)).Response;
		// A ticket from this host is refused when the request names a different host.
		Assert.Equal(HttpStatusCode.Unauthorized, await Download(ticket, "fremd.example"));
		Assert.Equal(HttpStatusCode.OK, await Download(ticket));
		host.Clock.UtcNow += TimeSpan.FromSeconds(61);
		// After the cache clock moves 61 seconds on, the same ticket is refused.
		Assert.Equal(HttpStatusCode.Unauthorized, await Download(ticket));
	}

	private static byte[] Png(int width, int height)
	{
		using var bitmap = new SKBitmap(width, height);
		// A solid fill keeps the image simple to encode.
		bitmap.Erase(SKColors.CornflowerBlue);
		using var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100);
		return data.ToArray();
	}

	private sealed class TestFile(string name, string contentType, byte[] content) : IBrowserFile
	{
		public string Name => name;
		public DateTimeOffset LastModified => DateTimeOffset.Now;
		public long Size => content.Length;
		public string ContentType => contentType;
		/// <summary>
		/// Each call returns a new stream over the same bytes; maxAllowedSize is not checked.
		/// </summary>
		public Stream OpenReadStream(long maxAllowedSize = 512000, CancellationToken cancellationToken = default) => new MemoryStream(content);
	}
}
