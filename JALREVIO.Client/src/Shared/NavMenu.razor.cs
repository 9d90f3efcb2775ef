/*
 * Renders the app's side navigation menu for signed-in users by building the render tree in code
 * instead of markup. Three flags hold the collapse state of the whole menu body, the master-data
 * group and the administration group. The toggle handlers flip these flags, Blazor re-renders, and
 * BuildRenderTree reads them on each pass to decide which entries exist. Role-gated entries go
 * through AddAuthorizeView and every link goes through AddNavItem, which emits an li holding a
 * NavLink and an icon.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using JALREVIO.Shared.Others;
using Microsoft.Extensions.Configuration;
using Radzen.Blazor;

namespace JALREVIO.Client.Shared
{
    [Authorize]
    public class NavMenu : ComponentBase
    {
        /// <summary>
        /// All three flags start true, so on first render the menu body gets the "collapse" class
        /// and both groups are closed.
        /// </summary>
        private bool collapseNav = true;
        private bool collapseMasterDataNav = true;
        private bool collapseAdminNav = true;

        /// <summary>
        /// When expanded this yields null, so the body class becomes just "navmenu-body " with a
        /// trailing space.
        /// </summary>
        private string NavMenuCssClass => collapseNav ? "collapse" : null;

        private void ToggleNav()
        {
            collapseNav = !collapseNav;
            // Every leaf link uses ToggleNav as its click handler, so choosing an item also closes
            // the master-data group; the administration group keeps its state.
            collapseMasterDataNav = true;
        }

        private void ToggleMasterDataNav()
        {
            collapseMasterDataNav = !collapseMasterDataNav;
        }

        private void ToggleAdminNav()
        {
            collapseAdminNav = !collapseAdminNav;
        }

        [Inject] private IConfiguration Config { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "navmenu");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "navbar");
            builder.OpenElement(4, "button");
            builder.AddAttribute(5, "class", "navbar-toggler navbar-dark");
            // The hamburger button shares ToggleNav with the leaf links, so it both opens or
            // closes the body and resets the master-data group.
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleNav));
            builder.AddMarkupContent(7, "<span class=\"navbar-toggler-icon\"></span>");
            builder.CloseElement();
            builder.OpenElement(8, "a");
            builder.AddAttribute(9, "class", "ps-2 navbar-brand jalrevio");
            builder.AddAttribute(10, "href");
            builder.OpenElement(11, "span");
            // Shows the configured AppName only when Branding.IsWeltania accepts the Branding
            // setting; otherwise the fixed title.
            builder.AddContent(12, Branding.IsWeltania(Config["Branding"]) ? Config["AppName"] : "JALREVIO - Prävention für Kreditinstitute");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "navmenu-body " + NavMenuCssClass);
            builder.OpenElement(15, "ul");
            builder.AddAttribute(16, "class", "nav flex-column");

            // Because href is empty, the default prefix matching would mark Start active on every
            // page; NavLinkMatch.All limits it to the exact root URL.
            AddNavItem(builder, 17, "nav-item px-3", "", "home", "Start", ToggleNav, NavLinkMatch.All);

            // Each gated entry takes its own outer sequence number; the item inside starts again
            // at 0 because AddAuthorizeView opens a region.
            AddAuthorizeView(builder, 18, "PayingOfficesRead", items =>
                AddNavItem(items, 0, "nav-item px-3", "locations", "euro_symbol", "Gebäude", ToggleNav));

            AddAuthorizeView(builder, 19, "ChecklistsRead", items =>
                AddNavItem(items, 0, "nav-item px-3", "checklists", "rule", "Gefährdungsbeurteilungen", ToggleNav));

            AddAuthorizeView(builder, 20, "DefectsRead", items =>
                AddNavItem(items, 0, "nav-item px-3", "defects", "thumb_down", "Mängel", ToggleNav));

            AddAuthorizeView(builder, 21, "MeasuresRead", items =>
                AddNavItem(items, 0, "nav-item px-3", "measures", "handyman", "Maßnahmen", ToggleNav));

            AddAuthorizeView(builder, 22, "EffectivenessRead", items =>
                AddNavItem(items, 0, "nav-item px-3", "effectiveness", "youtube_searched_for", "Wirksamkeit", ToggleNav));

            // The joined value is "MasterdataRead,AdminRead", so the header shows for either role;
            // with a null href it navigates nowhere and only toggles its group.
            AddAuthorizeView(builder, 23, string.Join(',', "MasterdataRead", "AdminRead"), items =>
                AddNavItem(items, 0, "nav-item px-3", null, "source", "Stammdaten", ToggleMasterDataNav));

            // Child entries are added only while the group is open, and their fixed sequence
            // numbers 24 and 25 let the diff match them across renders.
            if (!collapseMasterDataNav)
            {
                AddAuthorizeView(builder, 24, "MasterdataRead", items =>
                {
                    AddNavItem(items, 0, "nav-item ms-4 px-3", "companies", "home", "Unternehmen", ToggleNav);
                    AddNavItem(items, 1, "nav-item ms-4 px-3", "persons", "people", "Personen", ToggleNav);
                    AddNavItem(items, 2, "nav-item ms-4 px-3", "memberroles", "security", "Funktionen im Arbeitsschutz", ToggleNav);
                    AddNavItem(items, 3, "nav-item ms-4 px-3", "subdivisions", "extension", "Einträge für Teilbegehungen", ToggleNav);
                });

                AddAuthorizeView(builder, 25, "AdminRead", items =>
                {
                    AddNavItem(items, 0, "nav-item ms-4 px-3", "departments", "account_balance", "Bereiche", ToggleNav);
                    AddNavItem(items, 1, "nav-item ms-4 px-3", "users", "account_circle", "Benutzer", ToggleNav);
                });
            }

            // Unlike the other headers, Administration is not wrapped in AuthorizeView, so it
            // shows for every user the class-level Authorize lets in.
            AddNavItem(builder, 26, "nav-item px-3", null, "settings", "Administration", ToggleAdminNav);

            if (!collapseAdminNav)
            {
                AddNavItem(builder, 27, "nav-item ms-4 px-3", "authentication/changepassword", "lock", "Kennwort ändern", ToggleNav);
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private static void AddAuthorizeView(RenderTreeBuilder builder, int sequence, string roles, RenderFragment content)
        {
            // The region gives the inner frames their own sequence space, so every call can number
            // them from 0 without clashing with the caller.
            builder.OpenRegion(sequence);
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddComponentParameter(1, "Roles", roles);
            // The child content ignores the authentication state and always returns the given
            // fragment, so AuthorizeView only decides whether it appears.
            builder.AddAttribute(2, "ChildContent", (RenderFragment<AuthenticationState>)(context => content));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void AddNavItem(RenderTreeBuilder builder, int sequence, string itemClass, string href, string icon, string text, Action onClick, NavLinkMatch? match = null)
        {
            // Each entry sits in its own region, so its frames are numbered from 0 no matter which
            // sequence the caller passes.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", itemClass);
            builder.OpenComponent<NavLink>(2);
            builder.AddComponentParameter(3, "class", "nav-link");
            // A null href adds no href parameter at all, which is how group headers act as toggles
            // rather than links.
            if (href != null)
            {
                builder.AddComponentParameter(4, "href", href);
            }
            if (match.HasValue)
            {
                builder.AddComponentParameter(5, "Match", match.Value);
            }
            // Creating the callback with this as receiver makes the component re-render after the
            // handler runs, so the changed flags take effect.
            builder.AddComponentParameter(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<RadzenIcon>(0);
                content.AddComponentParameter(1, "Icon", icon);
                content.AddComponentParameter(2, "Style", "margin-right:0.5rem");
                content.CloseComponent();
                // The leading space separates the label from the icon, which also has a right
                // margin.
                content.AddContent(3, " " + text);
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
