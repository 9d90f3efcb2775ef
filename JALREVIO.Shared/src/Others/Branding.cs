namespace JALREVIO.Shared.Others;

/// <summary>
/// Reads the "Branding" setting. Only the server holds it; the client gets it from
/// api/Identities/Branding.
/// </summary>
public static class Branding
{
    // One partner branding: "DGX" and "WELTANIA" name the same one (either name, any case, makes IsDgx and IsWeltania true); anything else is JALREVIO.
    private static bool IsPartner(string? branding)
        => string.Equals(branding, "DGX", StringComparison.OrdinalIgnoreCase)
        || string.Equals(branding, "WELTANIA", StringComparison.OrdinalIgnoreCase);

    public static bool IsDgx(string? branding) => IsPartner(branding);

    public static bool IsWeltania(string? branding) => IsPartner(branding);

    /// <summary>
    /// Display name of the app: "WELTANIA" for the partner branding, else "JALREVIO".
    /// </summary>
    public static string AppName(string? branding) => IsPartner(branding) ? "WELTANIA" : "JALREVIO";
}
