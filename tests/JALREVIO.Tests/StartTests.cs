/*
 * Starts the real program through TestHost and checks three things. The host page and its scripts
 * and style sheets load. The admin created at start can sign in while a wrong password gets 403.
 * Building the tenant service without a licence file throws.
 */
using System.Net;
using System.Net.Http.Json;
using JALREVIO.Server.Identity;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;

namespace JALREVIO.Tests;

/// <summary>Start, licence and sign-in basics through the running program.</summary>
public class StartTests(TestHost host) : IClassFixture<TestHost>
{
	[Fact]
	public async Task Host_page_loads_the_client_and_its_assets()
	{
		var client = host.CreateClient();

		var page = await client.GetStringAsync("/");
		Assert.Contains("_framework/blazor.web.js", page);

		// Each asset is fetched on its own, so one missing file names itself in the failure
		// message.
		foreach (var asset in new[] { "_framework/blazor.web.js", "js/jalrevio.js", "css/app.css", "css/JALREVIO.css",
			"dist/bootstrap/css/bootstrap.min.css", "_content/BlazorPro.Spinkit/spinkit.min.css", "_content/Radzen.Blazor/Radzen.Blazor.js" })
		{
			var answer = await client.GetAsync(asset);
			Assert.True(answer.StatusCode == HttpStatusCode.OK, $"{asset}: {answer.StatusCode}");
		}
	}

	[Fact]
	public async Task Admin_seeded_at_start_signs_in_and_wrong_password_is_refused()
	{
		// AdminPassword is the value TestHost puts into the environment before the program reads
		// it.
		var admin = await host.SignIn("Admin", TestHost.AdminPassword);
		Assert.Equal(HttpStatusCode.OK, (await admin.GetAsync("api/Identities/Users")).StatusCode);

		var answer = await host.CreateClient().PostAsJsonAsync("api/Authentication/Login",
			new JALREVIO.Shared.Others.LoginModel { Name = "Admin", Password = "falsch" });
		// A wrong password is answered with 403, not 401.
		Assert.Equal(HttpStatusCode.Forbidden, answer.StatusCode);
	}

	[Fact]
	public void Licence_without_a_valid_licence_file_refuses_to_resolve_a_tenant()
	{
		// What the started program meets: no valid jalrevio.lic, so no tenant and no connection.
		Assert.ThrowsAny<Exception>(() => new TenantService(new HttpContextAccessor(),
			new ConfigurationBuilder().Build(), new MemoryCache(new MemoryCacheOptions())));
	}
}
