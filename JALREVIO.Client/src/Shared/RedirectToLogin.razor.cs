/*
 * Renders nothing. As soon as it initializes, it sends the browser to the login route, putting the
 * current absolute URI, escaped, into returnUrl so that sign-in can lead back to the same page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace JALREVIO.Client.Shared
{
    [Authorize]
    public class RedirectToLogin : ComponentBase
    {
        [Inject]
        private NavigationManager Navigation { get; set; } = null!;

        protected override void OnInitialized()
        {
            Navigation.NavigateTo($"authentication/login?returnUrl={Uri.EscapeDataString(Navigation.Uri)}");
        }
    }
}
