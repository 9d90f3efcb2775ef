using JALREVIO.Server.Identity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;

namespace JALREVIO.Server.Controllers;

[Route("api/[controller]")]
[ApiController]
[Authorize] // Ticket se vydává pouze pro ověřené uživatele - ale nezáleží na roli, protože ticket stejně znova claimsy negeneruje
public class DownloadTicketController : ControllerBase
{
    private readonly Microsoft.Extensions.Caching.Memory.IMemoryCache _cache;

    public DownloadTicketController(Microsoft.Extensions.Caching.Memory.IMemoryCache cache)
    {
        _cache = cache;
    }

    [HttpPost]
    public JsonResult Post()
    {
        // 32 random bytes become a 64-character hex ticket, used as the cache key suffix.
        var guid = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32));
        // The ticket keeps the caller's principal and host and expires after the handler's
        // Lifetime, after which lookups find nothing.
        _cache.Set("dlticket:" + guid,
            new DownloadTicket(User, Request.Host.Value ?? ""),
            DownloadTicketAuthenticationHandler.Lifetime);

        // JsonResult kvuli klientskym proxies, ktere po selhani deserializace vraci null, ale neselzou
        return new JsonResult(guid);
    }
}
