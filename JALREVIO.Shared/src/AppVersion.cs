/// <summary>
/// Version texts for the UI, reports and logs. Plain constants that follow the server's
/// AssemblyVersion (JALREVIO.Server/src/Version.cs, 1.4.0.5); change both together.
/// Global namespace, because the callers import no Shared namespace.
/// </summary>
public static class AppVersion
{
    public const string FullVersion    = "1.4.0.5";
    public const string DisplayVersion = "1.4";
    public const string Copyright      = "2026 JALREVIO";   // callers write the © in front
}
