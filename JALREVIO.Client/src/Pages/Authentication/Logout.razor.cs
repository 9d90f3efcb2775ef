/*
 * Signs the user out through the injected auth service when the page initializes, then navigates
 * to the app's base URI.
 */
using JALREVIO.Client.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Net.Http;

namespace JALREVIO.Client.Pages.Authentication
{
    /// <summary>
    /// Only signed-in users reach this route, so a logout request always has a session to end.
    /// </summary>
    [Authorize]
    [Route("/authentication/logout")]
    public class Logout : ComponentBase
    {
        [Inject] private NavigationManager NavigationManager { set; get; }
        [Inject] private IAuthService AuthService { set; get; }

        protected override async Task OnInitializedAsync()
        {
            await AuthService.Logout();

            NavigationManager.NavigateTo("");
        }
    }
}
