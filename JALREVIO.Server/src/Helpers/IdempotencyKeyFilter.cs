/*
 * Rejects a repeated POST carrying the same Idempotency-Key header within ten minutes by answering
 * 409 Conflict without running the action. Other HTTP methods and POSTs with a missing or blank
 * key pass straight through. Keys live in the injected IMemoryCache, so duplicates are recognised
 * only within this process's cache.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Caching.Memory;
using Serilog;

namespace JALREVIO.Server.Helpers;

public class IdempotencyKeyFilter : IAsyncActionFilter
{
    private readonly IMemoryCache _cache;
    private const string _headerName = "Idempotency-Key";
    private static readonly TimeSpan _cacheDuration = TimeSpan.FromMinutes(10);

    public IdempotencyKeyFilter(IMemoryCache cache)
    {
        _cache = cache;
    }

    public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        if (!HttpMethods.IsPost(context.HttpContext.Request.Method))
        {
            await next();
            return;
        }

        if (!context.HttpContext.Request.Headers.TryGetValue(_headerName, out var idempotencyKey) ||
            string.IsNullOrWhiteSpace(idempotencyKey))
        {
            await next();
            return;
        }

        // The prefix keeps these entries apart from other values stored in the same IMemoryCache.
        var cacheKey = $"idempotency:{idempotencyKey}";

        if (_cache.TryGetValue(cacheKey, out _))
        {
            Log.Warning("Duplicate POST request detected. Idempotency-Key: {IdempotencyKey}", idempotencyKey.ToString());
            context.Result = new ConflictObjectResult(new { message = "Duplicate request", idempotencyKey = idempotencyKey.ToString() });
            return;
        }

        // The key is recorded before the action runs, so a second request arriving while the first
        // is still executing is also rejected, and the key stays for the full ten minutes even if
        // the action fails.
        _cache.Set(cacheKey, true, new MemoryCacheEntryOptions
        {
            AbsoluteExpirationRelativeToNow = _cacheDuration
        });

        await next();
    }
}
