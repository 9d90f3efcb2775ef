/*
 * Issues HMAC-SHA256 signed JWTs for a given set of claims. Key, issuer, audience and lifetime are
 * read from configuration on each call, so changes apply to the next token.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;

namespace JALREVIO.Server.Services;

public class JwtTokenService
{
    private readonly IConfiguration _configuration;

    public JwtTokenService(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    public string GenerateToken(IEnumerable<Claim> claims)
    {
        var securityKey = _configuration["JwtSecurityKey"];
        var issuer = _configuration["JwtIssuer"];
        var audience = _configuration["JwtAudience"];
        // Defaults to 8 hours when the setting is absent.
        int expiryInHours = _configuration.GetValue<int>("JwtExpiryInHours", 8);
        // With no usable key the method throws before any token is built, so no unsigned or weakly
        // keyed token is ever returned.
        if (string.IsNullOrEmpty(securityKey) || securityKey == "00000000-0000-0000-0000-000000000000")
        {
            throw new InvalidOperationException("JwtSecurityKey is not set");
        }
        if (string.IsNullOrEmpty(issuer))
        {
            issuer = @"https://localhost/jalrevio/";
        }
        if (string.IsNullOrEmpty(audience))
        {
            audience = @"https://localhost/jalrevio/";
        }
        // The key bytes are the UTF-8 encoding of the configured string; HMAC-SHA256 needs at
        // least 32 bytes here, so a shorter key makes signing fail.
        var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(securityKey));
        var creds = new SigningCredentials(key, SecurityAlgorithms.HmacSha256);

        // Expiry is set from local time; no notBefore is given.
        var token = new JwtSecurityToken(
            issuer: issuer,
            audience: audience,
            expires: DateTime.Now.AddHours(expiryInHours),
            claims: claims,
            signingCredentials: creds);

        return new JwtSecurityTokenHandler().WriteToken(token);
    }
}
