/*
 * Reads the current user's name, e-mail, department id and tenant number from the request
 * principal. It returns null when the context, user or claim is missing, or an empty string in the
 * case of the tenant number.
 */
using Microsoft.AspNetCore.Http;

namespace JALREVIO.Server.Identity;

public class UserResolverService : IUserResolverService
{
    private readonly IHttpContextAccessor? _context;

    public UserResolverService(IHttpContextAccessor context)
    {
        _context = context;
    }

    public string? GetUserIdent()
    {
        return _context?.HttpContext?.User?.Identity?.Name;
    }

    public string? GetEmail()
    {
        // Takes the first claim of the standard WS-Federation e-mail address type.
        return _context?.HttpContext?.User?.Claims?.Where(x => x.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress").FirstOrDefault()?.Value;
    }
    public int? GetDepartmentId()
    {
        var claim = _context?.HttpContext?.User?.Claims.Where(x => x.Type == "dept_id").FirstOrDefault()?.Value;
        if (string.IsNullOrEmpty(claim)) 
            return null;

        // A claim value that is not numeric, such as "abc", yields null instead of throwing.
        return int.TryParse(claim, out var n) ? n : null;
    }
    public string GetTenantNo()
    {
        var tenantNo = _context?.HttpContext?.User?.Claims.Where(x => x.Type == "tenant_no").FirstOrDefault()?.Value;
        return tenantNo ?? "";
    }
}
