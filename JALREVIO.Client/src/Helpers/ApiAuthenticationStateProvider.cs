using System.Security.Claims;
using System.Text.Json;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Authorization;

namespace JALREVIO.Client.Helpers;

/// <summary>
/// Builds the user from the JWT kept in session storage. The claim types are those the server
/// writes into the token (name, role, dept_id, tenant_dscr, email).
/// </summary>
public class ApiAuthenticationStateProvider : AuthenticationStateProvider
{
    public const string TokenKey = "authToken";

    private static readonly AuthenticationState Anonymous = new(new ClaimsPrincipal(new ClaimsIdentity()));
    private readonly ISessionStorageService _sessionStorage;

    public ApiAuthenticationStateProvider(ISessionStorageService sessionStorage)
    {
        _sessionStorage = sessionStorage;
    }

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var token = await _sessionStorage.GetItemAsStringAsync(TokenKey);
        if (string.IsNullOrWhiteSpace(token))
        {
            return Anonymous;
        }

        var user = CreateUser(token);
        // An expired token would only earn 401 answers, so the user counts as signed out.
        if (user is null)
        {
            await _sessionStorage.RemoveItemAsync(TokenKey);
            return Anonymous;
        }
        return new AuthenticationState(user);
    }

    public void MarkUserAsAuthenticated(string token)
    {
        var user = CreateUser(token) ?? Anonymous.User;
        NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(user)));
    }

    public void MarkUserAsLoggedOut()
    {
        NotifyAuthenticationStateChanged(Task.FromResult(Anonymous));
    }

    /// <summary>
    /// Reads the claims from the token's payload; null when the token has expired.
    /// </summary>
    private static ClaimsPrincipal? CreateUser(string token)
    {
        var claims = ParseClaimsFromJwt(token).ToList();
        var exp = claims.FirstOrDefault(c => c.Type == "exp")?.Value;
        if (long.TryParse(exp, out var seconds) && DateTimeOffset.FromUnixTimeSeconds(seconds) <= DateTimeOffset.UtcNow)
        {
            return null;
        }
        return new ClaimsPrincipal(new ClaimsIdentity(claims, "jwt", ClaimTypes.Name, ClaimTypes.Role));
    }

    /// <summary>
    /// A claim type that occurs more than once (e.g. role) is a JSON array in the payload and
    /// becomes one claim per element.
    /// </summary>
    private static IEnumerable<Claim> ParseClaimsFromJwt(string jwt)
    {
        var payload = jwt.Split('.')[1].Replace('-', '+').Replace('_', '/');
        payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
        using var doc = JsonDocument.Parse(Convert.FromBase64String(payload));

        foreach (var property in doc.RootElement.EnumerateObject())
        {
            if (property.Value.ValueKind == JsonValueKind.Array)
            {
                foreach (var item in property.Value.EnumerateArray())
                {
                    yield return new Claim(property.Name, item.ToString());
                }
            }
            else
            {
                yield return new Claim(property.Name, property.Value.ToString());
            }
        }
    }
}
