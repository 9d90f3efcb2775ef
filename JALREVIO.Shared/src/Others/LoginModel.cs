namespace JALREVIO.Shared.Others;

/// <summary>
/// Credentials sent to api/Authentication/Login.
/// </summary>
public class LoginModel
{
    public string? Name     { get; set; }
    public string? Password { get; set; }
}
