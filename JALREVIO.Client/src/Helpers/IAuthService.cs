/*
 * Contract for logging in with a LoginModel, which yields a LoginResult, and for logging out.
 */
using JALREVIO.Shared.Others;

namespace JALREVIO.Client.Helpers;

public interface IAuthService
{
    Task<LoginResult> Login(LoginModel loginModel);
    Task Logout();
}
