/*
 * Builds the application's routing tree in code. A Router is wrapped in
 * CascadingAuthenticationState so every routed view can read the current authentication state.
 * Routes are resolved from the assembly that contains Program. Matched routes render through
 * AuthorizeRouteView with MainLayout. When authorization fails, signed-out users are sent to the
 * login redirect, and signed-in users get a German "not enabled for you" notice.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace JALREVIO.Client;

[Authorize]
public class Routes : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingAuthenticationState>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderRouter);
        builder.CloseComponent();
    }

    private static void RenderRouter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Router>(2);
        builder.AddComponentParameter(3, "AppAssembly", typeof(Program).Assembly);
        builder.AddComponentParameter(4, "NotFoundPage", typeof(Pages.NotFound));
        // The outer lambda receives the RouteData matched by Router, and the inner one receives
        // the builder Blazor supplies for that fragment. Both are handed to RenderRouteView.
        builder.AddAttribute(5, "Found", (RenderFragment<RouteData>)(routeData => view => RenderRouteView(view, routeData)));
        builder.CloseComponent();
    }

    private static void RenderRouteView(RenderTreeBuilder builder, RouteData routeData)
    {
        builder.OpenComponent<AuthorizeRouteView>(6);
        builder.AddComponentParameter(7, "RouteData", routeData);
        builder.AddComponentParameter(8, "DefaultLayout", typeof(Shared.MainLayout));
        builder.AddAttribute(9, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content => RenderNotAuthorized(content, context)));
        builder.CloseComponent();
    }

    private static void RenderNotAuthorized(RenderTreeBuilder builder, AuthenticationState context)
    {
        // Only signed-out users are redirected to login. A signed-in user who still fails
        // authorization gets the static message instead, because signing in again would not change
        // the outcome.
        if (!context.User.Identity.IsAuthenticated)
        {
            builder.OpenComponent<Shared.RedirectToLogin>(10);
            builder.CloseComponent();
            return;
        }

        builder.AddMarkupContent(11, "<p>Diese Seite ist für Sie nicht freigeschaltet.</p>");
    }
}
