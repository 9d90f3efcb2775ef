/*
 * Checks that the Branding setting drives both the server-rendered host page and the branding API
 * answer, using a derived host set to WELTANIA next to the default host. It also reads the tenant
 * endpoint and checks two kinds of unknown address: a page address gets a 404 that still carries
 * the Blazor page, and an api address gets an empty 404.
 */
using System.Net;
using System.Net.Http.Json;
using JALREVIO.Shared.Others;

namespace JALREVIO.Tests;

/// <summary>A host set to the partner branding.</summary>
public class WeltaniaHost : TestHost
{
	public WeltaniaHost() => Settings["Branding"] = "WELTANIA";
}

/// <summary>Start screen: branding, tenant description and the not-found page as the server gives them.</summary>
public class BrandingTests(TestHost host, WeltaniaHost weltania) : IClassFixture<TestHost>, IClassFixture<WeltaniaHost>
{
	[Fact]
	public async Task One_branding_setting_gives_the_same_branding_on_host_page_and_in_the_client()
	{
		// Both hosts run through the same checks, each paired with the answer expected for it, so
		// the partner flag flips every assertion between WELTANIA and JALREVIO.
		foreach (var (factory, partner) in new (TestHost, bool)[] { (weltania, true), (host, false) })
		{
			var client = factory.CreateClient();
			var page = await client.GetStringAsync("/");
			Assert.Equal(partner, page.Contains("css/WELTANIA.") && page.Contains("manifest_weltania.json"));
			Assert.Contains($"<title>{(partner ? "WELTANIA" : "JALREVIO")}</title>", page);

			// What the client's Program.cs stores, and what Tiles (IsDgx) and NavMenu (IsWeltania) test on it.
			var answer = await client.GetStringAsync("api/Identities/Branding");
			// The answer is reduced to one of two literal names first, and IsDgx and IsWeltania
			// are then tested on that name rather than on the raw answer.
			var stored = Branding.IsWeltania(answer) ? "WELTANIA" : "JALREVIO";
			Assert.Equal(partner, Branding.IsDgx(stored));
			Assert.Equal(partner, Branding.IsWeltania(stored));
			Assert.Equal(partner ? "WELTANIA" : "JALREVIO", Branding.AppName(answer));
		}
	}

	[Fact]
	public async Task Start_screen_reads_the_tenant_and_unknown_addresses_give_the_not_found_page_or_a_bare_404()
	{
		var client = host.CreateClient();

		Assert.Equal("Testkunde", await client.GetFromJsonAsync<string>("api/Identities/Tenant", TestHost.Json));

		// An address outside api/ still gets the page shell carrying the Blazor script, along with
		// the 404 status.
		var page = await client.GetAsync("gibt/es/nicht");
		Assert.Equal(HttpStatusCode.NotFound, page.StatusCode);
		Assert.Contains("_framework/blazor.web.js", await page.Content.ReadAsStringAsync());

		var api = await client.GetAsync("api/gibtesnicht");
		Assert.Equal(HttpStatusCode.NotFound, api.StatusCode);
		Assert.Empty(await api.Content.ReadAsStringAsync());
	}
}
