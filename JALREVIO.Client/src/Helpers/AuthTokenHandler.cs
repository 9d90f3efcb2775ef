/*
 * Adds the stored JWT as a Bearer Authorization header to every outgoing request of the client it
 * is attached to.
 */
using System.Net.Http.Headers;
using Blazored.SessionStorage;

namespace JALREVIO.Client.Helpers;

/// <summary>
/// Sends the stored JWT as Bearer token with every request of the authenticated client.
/// </summary>
public class AuthTokenHandler : DelegatingHandler
{
    private readonly ISessionStorageService _sessionStorage;

    public AuthTokenHandler(ISessionStorageService sessionStorage)
    {
        _sessionStorage = sessionStorage;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // Read anew on every send, so a login or logout takes effect from the next request on
        // without rebuilding the client.
        var token = await _sessionStorage.GetItemAsStringAsync(ApiAuthenticationStateProvider.TokenKey, cancellationToken);
        // Without a token the request goes out with no Authorization header at all.
        if (!string.IsNullOrWhiteSpace(token))
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }
        return await base.SendAsync(request, cancellationToken);
    }
}
