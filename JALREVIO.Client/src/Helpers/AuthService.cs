/*
 * Signs a user in and out by keeping the JWT in session storage under
 * ApiAuthenticationStateProvider.TokenKey and telling that provider about the change. Login posts
 * the credentials and stores the token only on success. A 403 answer, an empty answer or an
 * unsuccessful one becomes a failed LoginResult, while any other HTTP error reaches the caller as
 * an exception.
 */
using System.Net;
using Blazored.SessionStorage;
using JALREVIO.Shared.Others;
using Microsoft.AspNetCore.Components.Authorization;

namespace JALREVIO.Client.Helpers;

/// <summary>
/// Signs in against api/Authentication/Login and keeps the token in session storage.
/// </summary>
public class AuthService : IAuthService
{
    private readonly IHttpService _httpService;
    private readonly AuthenticationStateProvider _authenticationStateProvider;
    private readonly ISessionStorageService _sessionStorage;

    public AuthService(IHttpService httpService, AuthenticationStateProvider authenticationStateProvider, ISessionStorageService sessionStorage)
    {
        _httpService = httpService;
        _authenticationStateProvider = authenticationStateProvider;
        _sessionStorage = sessionStorage;
    }

    public async Task<LoginResult> Login(LoginModel loginModel)
    {
        LoginResult result;
        try
        {
            var response = await _httpService.PostAnon<LoginModel, LoginResult>("api/Authentication/Login", loginModel);
            result = response.Response;
        }
        catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.Forbidden)
        {
            // The server answers wrong credentials (and locked accounts) with 403.
            return new LoginResult { Successful = false };
        }

        // A null answer becomes a plain failure; an unsuccessful one is passed back unchanged, so
        // the caller sees the server's own result.
        if (result is null || !result.Successful)
        {
            return result ?? new LoginResult { Successful = false };
        }

        // The token is written before the provider is told, because GetAuthenticationStateAsync
        // and AuthTokenHandler both read it from session storage; the cast throws if another
        // AuthenticationStateProvider is registered.
        await _sessionStorage.SetItemAsStringAsync(ApiAuthenticationStateProvider.TokenKey, result.Token);
        ((ApiAuthenticationStateProvider)_authenticationStateProvider).MarkUserAsAuthenticated(result.Token);
        return result;
    }

    public async Task Logout()
    {
        // Removing the token first means later requests carry no Bearer header and the provider
        // reads the user as anonymous.
        await _sessionStorage.RemoveItemAsync(ApiAuthenticationStateProvider.TokenKey);
        ((ApiAuthenticationStateProvider)_authenticationStateProvider).MarkUserAsLoggedOut();
    }
}
