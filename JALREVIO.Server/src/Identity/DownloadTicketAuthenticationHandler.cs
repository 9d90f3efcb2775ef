using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using System.Text.Encodings.Web;

namespace JALREVIO.Server.Identity;

/// <summary>
/// Represents a validated download ticket stored in memory cache.
/// Ticket contains the bound user claims and host for verification
/// </summary>
public record DownloadTicket(System.Security.Claims.ClaimsPrincipal User, string Host);

/// <summary>
/// Authentication handler that validates download tickets from query parameters.
/// Tickets are short-lived strings stored in memory cache so the JWT is never exposed in URLs
/// </summary>
public class DownloadTicketAuthenticationHandler(
   IOptionsMonitor<AuthenticationSchemeOptions> options,
   ILoggerFactory logger,
   UrlEncoder encoder,
   IMemoryCache cache
) : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
   /// Lifetime of a download ticket - must be long enough for auth challenge redirect and file download
   public static readonly TimeSpan Lifetime = TimeSpan.FromSeconds(60);

   public const string SCHEME_NAME = "DownloadTicket";
   public const string CACHE_KEY_PREFIX = "dlticket:";

   protected override Task<AuthenticateResult> HandleAuthenticateAsync()
   {
      // A missing or empty ticket yields NoResult rather than Fail, so other schemes may still
      // authenticate the request.
      var ticketValue = (string)Request.Query["ticket"]!;
      if (string.IsNullOrEmpty(ticketValue))
         return Task.FromResult(AuthenticateResult.NoResult());

      // A cached ticket is accepted only from the host it was issued for, so a leaked link
      // replayed against another host fails.
      if (!cache.TryGetValue<DownloadTicket>(CACHE_KEY_PREFIX + ticketValue, out var ticket)
         || ticket is null || ticket.Host != Request.Host.Value)
      {
         return Task.FromResult(AuthenticateResult.Fail("Invalid or expired download ticket"));
      }

      // The principal is reissued under this scheme, carrying the claims bound when the ticket was
      // created.
      return Task.FromResult(AuthenticateResult.Success(
         new AuthenticationTicket(ticket.User, SCHEME_NAME)
      ));
   }
}
