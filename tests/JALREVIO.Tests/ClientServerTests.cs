/*
 * Drives the client's AuthService against the running test host, with the browser's session
 * storage replaced by an in-memory dictionary so the stored token can be read back. A refused
 * sign-in must give a failed result and leave no token. A good sign-in must yield the Admin
 * identity with the AdminWrite role. Sign-out must leave an unauthenticated state.
 */
using Blazored.SessionStorage;
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.Others;

namespace JALREVIO.Tests;

/// <summary>Sign-in and sign-out through the client's own AuthService over the running program.</summary>
public class ClientServerTests(TestHost host) : IClassFixture<TestHost>
{
	[Fact]
	public async Task Refused_sign_in_is_a_failed_LoginResult_and_sign_in_then_out_keeps_the_token_in_step()
	{
		var session = new MemorySessionStorage();
		var state = new ApiAuthenticationStateProvider(session);
		// The state provider and AuthService share the same storage object, so the token written
		// by Login is the one the state provider reads.
		var auth = new AuthService(new HttpService(host.CreateClient(), new AnonHttpClient(host.CreateClient())), state, session);

		// The server answers 403; the page must get a failed result, not an exception.
		Assert.False((await auth.Login(new LoginModel { Name = "Admin", Password = "falsch" })).Successful);
		Assert.Null(await session.GetItemAsStringAsync(ApiAuthenticationStateProvider.TokenKey));

		Assert.True((await auth.Login(new LoginModel { Name = "Admin", Password = TestHost.AdminPassword })).Successful);
		var user = (await state.GetAuthenticationStateAsync()).User;
		Assert.Equal("Admin", user.Identity!.Name);
		Assert.True(user.IsInRole(UserRoles.AdminWrite));

		await auth.Logout();
		Assert.False((await state.GetAuthenticationStateAsync()).User.Identity!.IsAuthenticated);
	}

	/// <summary>The browser's session storage, kept in memory.</summary>
	class MemorySessionStorage : ISessionStorageService
	{
		readonly Dictionary<string, string> items = new();
		/// <summary>
		/// A missing key gives null here, which is what the check after the refused sign-in
		/// expects.
		/// </summary>
		public ValueTask<string?> GetItemAsStringAsync(string key, CancellationToken cancellationToken = default) => new(items.GetValueOrDefault(key));
		/// <summary>
		/// Writing an existing key replaces its value.
		/// </summary>
		public ValueTask SetItemAsStringAsync(string key, string data, CancellationToken cancellationToken = default) { items[key] = data; return default; }
		public ValueTask RemoveItemAsync(string key, CancellationToken cancellationToken = default) { items.Remove(key); return default; }
	}
}
