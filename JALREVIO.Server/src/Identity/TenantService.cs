/*
 * Checks a signed license file once per process, then picks the tenant whose data each scope's
 * requests use. The license loads lazily on the first construction. Mode 0 builds one self-hosted
 * tenant from the license and the DefaultConnection string. Any other mode looks the tenant up in
 * the master database by the first label of the request host, caching hits for five minutes. Both
 * paths allow 14 grace days after the last valid day, log a German warning during that time and
 * throw LicenseException after it.
 */
using JALREVIO.Shared.Entities;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text;
using Serilog;

namespace JALREVIO.Server.Identity;

public class TenantService : ITenantService
{
    /// <summary>
    /// A license whose version compares ordinally above this is rejected, and a lower version is
    /// capped at LegacyLicenseLastDay.
    /// </summary>
    private const string CurrentLicenseVersion = "01.04";
    private const int LicenseGraceDays = 14;
    /// <summary>
    /// Stays null in multi-tenant mode when the request has no host.
    /// </summary>
    private readonly Tenant? _tenant;
    private readonly int? _mode;

    public TenantService(IHttpContextAccessor accessor,
                         IConfiguration config,
                         IMemoryCache cache)
    {
        // The first access runs LoadLicense. Lazy keeps a thrown exception as well, so every later
        // construction rethrows the same LicenseException.
        var license = _license.Value;
        // Checked again on every construction because the last day can pass while the process
        // keeps running on the cached license.
        if (!IsLicenseActive(license))
        {
            throw new LicenseException(LicenseInvalidMessage);
        }

        _mode = license.Mode;

        if (license.Mode == 0)
        {
            Log.ForContext("TenantNo", license.CustNo).Debug("Entering self-hosted mode");
            _tenant = new Tenant
            {
                CustNo = license.CustNo,
                CustDescription = license.CustDescription,
                Connection = config.GetConnectionString("DefaultConnection")!,
            };
        }
        else
        {
            Log.Debug("Entering multi-tenant mode");
            var host = accessor.HttpContext?.Request.Host.Value;
            if (host is not null)
            {
                // Only the first label is kept, in upper case: "acme.example.com" becomes "ACME",
                // while a host without dots keeps its port, as in "localhost:5000" giving
                // "LOCALHOST:5000".
                host = host.Split(".")[0].ToUpperInvariant();
                Log.Debug("Getting tenant for host: {host}", host);
                Tenant? customer;
                try
                {
                    var cacheKey = $"tenant:{host}";
                    // Only found tenants are cached, so an unknown host queries the database on
                    // every request.
                    if (!cache.TryGetValue(cacheKey, out customer))
                    {
                        customer = GetTenantFromDB(host, config);
                        if (customer is not null)
                        {
                            cache.Set(cacheKey, customer, TenantCacheDuration);
                            // Logged only on a cache miss, so a host in its grace period warns
                            // about once per five-minute cache entry.
                            var expiryWarning = GetExpiryWarning(customer.Valid.Date);
                            if (expiryWarning is not null)
                            {
                                Log.ForContext("TenantNo", customer.CustNo).Warning("{LicenseWarning:l}", expiryWarning);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Error while getting tenant for host: {host} - {ex}", host, ex);
                    customer = new Tenant
                    {
                        CustNo = "T9999",
                        CustDescription = "Ungültig",
                        Version = "01.01",
                        Valid = DateTime.MaxValue,
                        Host = "",
                        Connection = ""
                    };
                }

                // Reached when the master table has no row for this host.
                if (customer is null)
                {
                    throw new LicenseException($"No tenant found for host {host}.");
                }

                // Tenants are checked against their own Valid date, without the legacy cap that
                // applies to the self-hosted license.
                if (!IsWithinGracePeriod(customer.Valid.Date))
                {
                    throw new LicenseException($"License of tenant {customer.CustNo} expired on {customer.Valid:yyyy-MM-dd}.");
                }

                _tenant = customer;
            }
        }
    }

    public string? GetTenantNo => _tenant?.CustNo;
    public string? GetTenantDescription => _tenant?.CustDescription;
    public string? GetTenantConnection => _tenant?.Connection;
    public bool IsSelfHosted => _mode is 0;

    /// <summary>
    /// Uses the capped license day when self-hosted and the tenant's Valid date otherwise, and
    /// yields null up to and including that day.
    /// </summary>
    public string? LicenseWarning => GetExpiryWarning(
        IsSelfHosted ? GetLicenseLastDay(_license.Value) : _tenant!.Valid.Date);

    /// <summary>
    /// Static, so the file is read and verified once per process and shared by all instances.
    /// </summary>
    private static readonly Lazy<License> _license = new(LoadLicense);
    private static readonly TimeSpan TenantCacheDuration = TimeSpan.FromMinutes(5);
    /// <summary>
    /// The last day allowed for any license whose version is below CurrentLicenseVersion, whatever
    /// its Valid date says.
    /// </summary>
    private static readonly DateTime LegacyLicenseLastDay = new(2026, 12, 31);

    private const string LicenseInvalidMessage =
        "License information invalid! Please consult installation instructions and copy valid key file to application directory.";

    /// <summary>
    /// Reads jalrevio.lic relative to the current working directory. Hash must be an RSA signature over
    /// Payload() as UTF-8, with SHA-256.
    /// </summary>
    private static License LoadLicense()
    {
        var modulusAsString = "LICENSE_PUBLIC_KEY_MODULUS_BASE64";
        var modulusAsByteArray = Convert.FromBase64String(modulusAsString);
        using (var rsa = new RSACryptoServiceProvider(2048))
        {
            // Keeps the exponent exported from a new 2048-bit key and replaces only the modulus,
            // so the provider holds just a public key for verification.
            var rsaParameters = rsa.ExportParameters(false);
            rsaParameters.Modulus = modulusAsByteArray;
            rsa.ImportParameters(rsaParameters);
            var json = File.ReadAllBytes("jalrevio.lic");
            var license = JsonSerializer.Deserialize<License>(json)!;
            using (var sha256 = SHA256.Create())
            {
                // Rejects the file for a bad signature and also for a too-new or expired license,
                // so startup past the grace period fails before any tenant is built.
                var isSignatureValid =
                    rsa.VerifyData(Encoding.UTF8.GetBytes(license.Payload()), sha256, Convert.FromBase64String(license.Hash))
                    && IsLicenseActive(license);
                if (isSignatureValid)
                {
                    Log.ForContext("TenantNo", license.CustNo).Debug("Found valid License for customer {CustNo}", license.CustNo);

                }
                else
                {
                    throw new LicenseException(LicenseInvalidMessage);
                }
                // During the grace period a warning is logged, and otherwise the capped last day
                // is logged at information level.
                var expiryWarning = GetExpiryWarning(GetLicenseLastDay(license));
                if (expiryWarning is not null)
                {
                    Log.ForContext("TenantNo", license.CustNo).Warning("{LicenseWarning:l}", expiryWarning);
                }
                else
                {
                    Log.ForContext("TenantNo", license.CustNo).Information("Lizenz gültig bis {LastDay:yyyy-MM-dd}", GetLicenseLastDay(license));
                }
                return license;
            }
        }
    }

    private static bool IsLicenseActive(License lic)
    {
        // Ordinal comparison of fixed-width "NN.NN" strings: "01.05" is above "01.04" and
        // rejected, while "01.03" passes.
        if (string.CompareOrdinal(lic.Version, CurrentLicenseVersion) > 0)
        {
            return false;
        }

        return IsWithinGracePeriod(GetLicenseLastDay(lic));
    }

    /// <summary>
    /// With 14 grace days, a last day 10 days ago gives true because today minus 14 is earlier. A
    /// last day exactly 14 days ago gives equal dates and false.
    /// </summary>
    private static bool IsWithinGracePeriod(DateTime lastDay) =>
        DateTime.Today.AddDays(-LicenseGraceDays) < lastDay;

    private static DateTime GetLicenseLastDay(License lic)
    {
        var lastDay = lic.Valid.Date;
        // An older version keeps its Valid day only when that day is not after the legacy day, and
        // the current version is never capped.
        if (string.CompareOrdinal(lic.Version, CurrentLicenseVersion) < 0 && lastDay > LegacyLicenseLastDay)
        {
            lastDay = LegacyLicenseLastDay;
        }
        return lastDay;
    }

    private static string? GetExpiryWarning(DateTime lastDay)
    {
        // No warning up to and including the last day. From the next day on, the message names
        // last day plus 14, the same day on which IsWithinGracePeriod turns false.
        if (DateTime.Today <= lastDay)
        {
            return null;
        }

        return $"Ihre Lizenz ist ungültig. Eine Anmeldung ist ab dem {lastDay.AddDays(LicenseGraceDays):dd.MM.yyyy} nicht mehr möglich!";
    }

    private static Tenant? GetTenantFromDB(string host, IConfiguration config)
    {
        Tenant? tenant = null;
        // MasterConnection reaches the Tenants table, and each row carries its own per-tenant
        // connection string.
        using (var connection = new SqlConnection(config.GetConnectionString("MasterConnection")))
        {
            connection.Open();
            using var command = new SqlCommand("SELECT * FROM Tenants WHERE Host = @Host", connection);
            command.Parameters.Add(new SqlParameter("Host", host));
            using var reader = command.ExecuteReader();
            // Only the first matching row is read. Each column is cast directly, so all six must
            // be non-null.
            if (reader.Read())
            {
                tenant = new Tenant()
                {
                    CustNo = (string)reader["CustNo"],
                    CustDescription = (string)reader["CustDescription"],
                    Version = (string)reader["Version"],
                    Valid = (DateTime)reader["Valid"],
                    Host = (string)reader["Host"],
                    Connection = (string)reader["Connection"],
                };
            }

            return tenant;
        }
    }
}
