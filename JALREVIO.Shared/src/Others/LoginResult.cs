namespace JALREVIO.Shared.Others;

/// <summary>
/// Answer of api/Authentication/Login. LicenseWarning is set while the licence is in its grace
/// period.
/// </summary>
public class LoginResult
{
    public bool    Successful     { get; set; }
    public string? Token          { get; set; }
    public string? LicenseWarning { get; set; }
}
