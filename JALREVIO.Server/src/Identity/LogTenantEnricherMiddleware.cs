/*
 * For each request, resolves the tenant service and attaches its tenant number as the TenantNo log
 * property while the rest of the pipeline runs. A license failure during that resolution ends the
 * request with 403.
 */
using Microsoft.AspNetCore.Http;
using Serilog;
using Serilog.Context;

namespace JALREVIO.Server.Identity;

public class LogTenantEnricherMiddleware
{
    private readonly RequestDelegate _next;

    public LogTenantEnricherMiddleware(RequestDelegate next) => _next = next;

    public async Task InvokeAsync(HttpContext context)
    {
        ITenantService tenantService;
        try
        {
            tenantService = context.RequestServices.GetRequiredService<ITenantService>();
        }
        catch (LicenseException ex)
        {
            Log.Error("{LicenseError:l} (Host {Host})", ex.Message, context.Request.Host.Value);
            // Returning without calling _next means nothing further down the pipeline runs for
            // this request.
            context.Response.StatusCode = 403;
            return;
        }

        // In multi-tenant mode with no request host there is no tenant, so the empty string keeps
        // the property present.
        var tenantNo = tenantService.GetTenantNo ?? "";
        using (LogContext.PushProperty("TenantNo", tenantNo))
        {
            await _next(context);
        }
    }
}
