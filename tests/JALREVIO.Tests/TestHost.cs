using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using JALREVIO.Server.Data;
using JALREVIO.Server.Identity;
using JALREVIO.Shared.Others;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using SqlServerStandIn;

// Program.Main sets Serilog's global bootstrap logger, which allows one started host at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JALREVIO.Tests;

/// <summary>
/// Runs the real Program.Main behind the licence: only the tenant service (a self-hosted double that
/// gives the SQLite connection) and the database (TestDbContext on the SQL Server stand-in) are replaced.
/// </summary>
public class TestHost : WebApplicationFactory<Program>
{
	public const string AdminPassword = "Admin-Test-1";
	public static readonly JsonSerializerOptions Json = new()
	{
		PropertyNamingPolicy = null,
		ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.Preserve
	};

	public string Connection { get; } = $"Data Source={Path.Combine(Path.GetTempPath(), $"jalrevio-{Guid.NewGuid():N}.db")}";

	static TestHost()
	{
		// Read by Program.Main before the host is built, hence environment variables.
		Environment.SetEnvironmentVariable("JwtSecurityKey", "test-key-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("AdminPassword", AdminPassword);
		Environment.SetEnvironmentVariable("ConnectionStrings__DefaultConnection", "");
		Environment.SetEnvironmentVariable("UseHttpsRedirection", "false");
	}

	public TestHost()
	{
		// Program.Main seeds the admin before the host starts, so the schema and roles come first.
		using var db = new TestDbContext(null!, new TestTenantService(Connection), new DbContextOptions<ApplicationDbContext>(),
			new ConfigurationBuilder().Build());
		db.Database.EnsureCreated();
		db.Roles.AddRange(UserRoles.GetAll().Select(r => new IdentityRole(r) { NormalizedName = r.ToUpperInvariant() }));
		db.SaveChanges();
	}

	/// <summary>Settings of this host only (read by the program after start), e.g. SMTP:Host.</summary>
	public Dictionary<string, string?> Settings { get; } = new();

	protected override void ConfigureWebHost(IWebHostBuilder builder)
	{
		foreach (var (key, value) in Settings)
			builder.UseSetting(key, value);
		builder.ConfigureTestServices(services =>
		{
			services.RemoveAll<ITenantService>();
			services.AddSingleton<ITenantService>(new TestTenantService(Connection));
			services.RemoveAll<IDbContextOptionsConfiguration<ApplicationDbContext>>();
			services.RemoveAll<DbContextOptions<ApplicationDbContext>>();
			services.RemoveAll<ApplicationDbContext>();
			services.AddDbContext<ApplicationDbContext, TestDbContext>();
		});
	}

	/// <summary>Runs an action on the test database in a scope of the running program.</summary>
	public async Task<T> WithDb<T>(Func<ApplicationDbContext, IServiceProvider, Task<T>> action)
	{
		using var scope = Services.CreateScope();
		return await action(scope.ServiceProvider.GetRequiredService<ApplicationDbContext>(), scope.ServiceProvider);
	}

	/// <summary>Creates a user holding the given roles and returns a client signed in as that user.</summary>
	public async Task<HttpClient> SignedInClient(string name, int? departmentId, params string[] roles)
	{
		await WithDb(async (db, sp) =>
		{
			var users = sp.GetRequiredService<UserManager<ApplicationUser>>();
			var user = new ApplicationUser { UserName = name, Email = $"{name}@example.com", DepartmentId = departmentId };
			var created = await users.CreateAsync(user, AdminPassword);
			Assert.True(created.Succeeded, string.Join(" ", created.Errors.Select(e => e.Description)));
			await users.AddToRolesAsync(user, roles);
			return 0;
		});
		return await SignIn(name, AdminPassword);
	}

	public async Task<HttpClient> SignIn(string name, string password)
	{
		var client = CreateClient();
		var answer = await client.PostAsJsonAsync("api/Authentication/Login", new LoginModel { Name = name, Password = password });
		answer.EnsureSuccessStatusCode();
		var result = await answer.Content.ReadFromJsonAsync<LoginResult>(Json);
		client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", result!.Token);
		return client;
	}
}

/// <summary>Self-hosted tenant that gives the test database's connection; this is all it does.</summary>
public class TestTenantService(string connection) : ITenantService
{
	public string GetTenantNo => "T01";
	public string GetTenantDescription => "Testkunde";
	public string GetTenantConnection => connection;
	public bool IsSelfHosted => true;
	public string? LicenseWarning => null;
}

/// <summary>The program's context on the SQL Server stand-in (SQLite); sequences live in the stand-in.</summary>
public class TestDbContext(IUserResolverService userResolver, ITenantService tenantService, DbContextOptions options,
	IConfiguration config) : ApplicationDbContext(userResolver, tenantService, options, config)
{
	protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
		=> optionsBuilder.UseSqlServerStandIn(tenantService.GetTenantConnection);

	protected override void OnModelCreating(ModelBuilder builder)
	{
		base.OnModelCreating(builder);
		foreach (var sequence in builder.Model.GetSequences().ToList())
			builder.Model.RemoveSequence(sequence.Name, sequence.Schema);
	}
}
