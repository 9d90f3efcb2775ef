/*
 * Sign-in page logic. onValidSubmit checks that name and password are filled, then calls
 * IAuthService.Login and maps the outcome to a German error text. On success it shows any license
 * warning and navigates to returnUrl. Exceptions from the call and rejected logins each get their
 * own message.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.Others;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace JALREVIO.Client.Pages.Authentication;

/// <summary>
/// Sign-in page; RedirectToLogin sends anonymous users here with the page they asked for as
/// returnUrl.
/// </summary>
[AllowAnonymous]
[Route("/authentication/login")]
public partial class Login : ComponentBase
{
    [Inject] private IAuthService AuthService { get; set; } = null!;
    [Inject] private NavigationManager nav { get; set; } = null!;

    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox? MessageBox { get; set; }

    [SupplyParameterFromQuery(Name = "returnUrl")]
    public string? ReturnUrl { get; set; }

    private LoginModel loginModel = new();
    private string? error;
    private bool isBusy;

    private async Task onValidSubmit()
    {
        error = null;
        // The name must hold more than whitespace; the password only needs to be non-empty, so a
        // password of spaces is accepted.
        if (string.IsNullOrWhiteSpace(loginModel.Name) || string.IsNullOrEmpty(loginModel.Password))
        {
            error = "Bitte Benutzername und Kennwort eingeben.";
            return;
        }

        LoginResult result;
        try
        {
            isBusy = true;
            // Wrong credentials come back as an unsuccessful result; other failures throw and land
            // in the catch below.
            result = await AuthService.Login(loginModel);
        }
        catch (Exception)
        {
            error = "Die Anmeldung ist fehlgeschlagen. Bitte versuchen Sie es später erneut.";
            return;
        }
        finally
        {
            // Runs even when the catch returns, so the busy state never stays set.
            isBusy = false;
        }

        if (!result.Successful)
        {
            error = "Benutzername oder Kennwort ist falsch.";
            return;
        }

        // Awaited before navigating, so the warning is seen while still on this page.
        if (!string.IsNullOrWhiteSpace(result.LicenseWarning) && MessageBox is not null)
        {
            await MessageBox.Show(result.LicenseWarning, "Lizenz");
        }

        nav.NavigateTo(ReturnTarget());
    }

    /// <summary>
    /// Only addresses inside this application are followed; anything else leads to the start page.
    /// </summary>
    private string ReturnTarget()
    {
        if (string.IsNullOrEmpty(ReturnUrl))
        {
            // An empty target navigates to the base address, the start page.
            return "";
        }
        // A relative path resolves under BaseUri and is kept, while an absolute address on another
        // host fails the prefix test and falls back to the start page.
        var target = nav.ToAbsoluteUri(ReturnUrl).ToString();
        return target.StartsWith(nav.BaseUri, StringComparison.OrdinalIgnoreCase) ? target : "";
    }
}
