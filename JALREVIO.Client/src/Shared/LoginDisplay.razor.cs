/*
 * Shows the sign-in state through AuthorizeView, which picks one of three fragments from the
 * current authentication state. A signed-in user sees their name and a sign-out button. While the
 * state is still being resolved, a waiting message and a disabled button appear. Otherwise a
 * notice and a sign-in button are shown. The buttons only navigate to the authentication/logout
 * and authentication/login routes.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace JALREVIO.Client.Shared
{
    [Authorize]
    public class LoginDisplay : ComponentBase
    {
        [Inject]
        private NavigationManager nav { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<AuthorizeView>(0);
            __builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => (RenderFragment)(__builder2 => {
            __builder2.AddMarkupContent(2, "\r\n        Angemeldet als ");
            // Identity is asserted non-null here; if Name itself is null, AddContent renders
            // nothing and only the label text appears.
            __builder2.AddContent(3, context.User.Identity!.Name);
            __builder2.AddMarkupContent(4, "\r\n        ");
            __builder2.OpenElement(5, "button");
            __builder2.AddAttribute(6, "class", "nav-link btn btn-link");
            // Creating the callback with this component as receiver makes the component re-render
            // after the click is handled.
            __builder2.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(BeginSignOut)));
            __builder2.AddContent(8, "Abmelden");
            __builder2.CloseElement();
        })));
            __builder.AddAttribute(9, "Authorizing", (RenderFragment)(__builder2 => {
            __builder2.AddMarkupContent(10, "\r\n        Anmeldung wird durchgeführt ...\r\n        ");
            // Written as static markup because the button is permanently disabled and has no
            // handler.
            __builder2.AddMarkupContent(11, "<button class=\"nav-link btn btn-link\" disabled>Anmelden</button>");
        }));
            __builder.AddAttribute(12, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => (RenderFragment)(__builder2 => {
            __builder2.AddMarkupContent(13, "\r\n        Sie sind nicht angemeldet\r\n        ");
            __builder2.OpenElement(14, "button");
            __builder2.AddAttribute(15, "class", "nav-link btn btn-link");
            __builder2.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(BeginSignIn)));
            __builder2.AddContent(17, "Anmelden");
            __builder2.CloseElement();
        })));
            __builder.CloseComponent();
        }
        private void BeginSignOut(MouseEventArgs args)
        {
            // The relative path is resolved against the app's base URI; without forceLoad the
            // navigation is handled by the client-side router.
            nav.NavigateTo("authentication/logout");
        }
        private void BeginSignIn(MouseEventArgs args)
        {
            nav.NavigateTo("authentication/login");
        }
    }
}
