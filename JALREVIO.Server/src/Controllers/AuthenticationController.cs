/*
 * Checks a user's name and password against ASP.NET Core Identity and, on success, returns a
 * signed token whose claims carry the user's name, roles, department, tenant and email. The
 * endpoint is open to anonymous callers but throttled by the named rate-limit policy. A failed
 * login is logged, delayed and answered with a forbid result. A successful one also passes on the
 * tenant service's license warning.
 */
using JALREVIO.Server.Identity;
using JALREVIO.Server.Services;
using JALREVIO.Shared.Others;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.RateLimiting;
using Serilog;
using System.Security.Claims;

namespace JALREVIO.Server.Controllers;

[Route("api/[controller]")]
[ApiController]
public class AuthenticationController : ControllerBase
{
    private readonly SignInManager<ApplicationUser> _signInManager;
    private readonly ITenantService _tenantService;
    private readonly JwtTokenService _jwtTokenService;

    public const string LOGIN_RATE_LIMIT_POLICY = "Login";

    public AuthenticationController(SignInManager<ApplicationUser> signInManager, ITenantService tenantService, JwtTokenService jwtTokenService)
    {
        _signInManager = signInManager;
        _tenantService = tenantService;
        _jwtTokenService = jwtTokenService;
    }

    [AllowAnonymous]
    [EnableRateLimiting(LOGIN_RATE_LIMIT_POLICY)]
    [HttpPost("Login")]
    public async Task<IActionResult> Login([FromBody] LoginModel login)
    {
        try
        {
            var user = await _signInManager.UserManager.FindByNameAsync(login.Name);
            // An unknown name becomes the same Failed result as a wrong password, so both get the
            // same logging, delay and response. With lockoutOnFailure set, each wrong password
            // counts toward the account's lockout.
            var result = user is null
            ? Microsoft.AspNetCore.Identity.SignInResult.Failed
            : await _signInManager.CheckPasswordSignInAsync(user, login.Password, lockoutOnFailure: true);
            if (!result.Succeeded)
            {
                if (result.IsLockedOut)
                {
                    Log.Warning("User {Name}: Login denied, account locked out.", login.Name);
                }
                else
                {
                    Log.Error("User {Name}: Login denied, invalid credentials. ", login.Name);
                }

                // Random delay of 500-2000 ms before answering
                await Task.Delay(Random.Shared.Next(500, 2001));
                return Forbid();
            }

            var roles = await _signInManager.UserManager.GetRolesAsync(user);
            // Reaching this line means user is not null, because a null user yields Failed. The
            // two claim-type URIs are the values behind ClaimTypes.Name and ClaimTypes.Role. The
            // name claim holds the name as the client sent it, not the stored UserName.
            var claims = new List<Claim>(1) { new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", login.Name) };
            foreach (var role in roles)
            {
                claims.Add(new Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", role));
            }
            if (user.DepartmentId.HasValue)
            {
                // The department id goes in as its decimal text, so 7 becomes "7". A user without
                // a department gets no dept_id claim.
                claims.Add(new Claim("dept_id", user.DepartmentId.ToString()!));
            }

            claims.Add(new Claim("tenant_no", _tenantService.GetTenantNo));
            claims.Add(new Claim("tenant_dscr", _tenantService.GetTenantDescription));
            if (!string.IsNullOrEmpty(user.Email))
            {
                claims.Add(new Claim(ClaimTypes.Email, user.Email));
            }    

            var token = _jwtTokenService.GenerateToken(claims);

            Log.Information("User {Name}: Login successful.", user.UserName);
            return Ok(new LoginResult { Successful = true, Token = token, LicenseWarning = _tenantService.LicenseWarning});
        }
        catch (Exception)
        {
            throw;
        }
    }
}
