/*
 * Renders the master-data start page as a grid of six tile buttons in two rows of three, each tile
 * naming a navigation target. OnInitializedAsync reads the user's roles once. Master-data read or
 * write enables the first four tiles, and admin read or write enables the last two. Clicking a
 * tile calls OnClick, which navigates only when the action is in validActions. AddTile builds each
 * tile inside its own render region, so its fixed sequence numbers can repeat from tile to tile.
 */
using JALREVIO.Client.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.MasterData;

[Authorize]
[AuthorizeRoles("MasterdataRead", "AdminRead")]
[Route("/masterdata")]
public class Tiles : BasePageComponent
{
    [Inject] private AuthenticationStateProvider auth { get; set; }
    [Inject] private NavigationManager nav { get; set; }

    private bool hasMasterdataRole;
    private bool hasAdminRole;

    /// <summary>
    /// Checked by OnClick; holds exactly the six actions passed to AddTile in BuildRenderTree.
    /// </summary>
    private List<string> validActions = ["companies", "persons", "memberroles", "subdivisions", "departments", "users"];

    protected override async Task OnInitializedAsync()
    {
        var authState = await auth.GetAuthenticationStateAsync();
        var user = authState.User;

        // Either the read or the write role is enough, so a user holding only MasterdataWrite
        // still gets the first four tiles enabled.
        hasMasterdataRole = user.IsInRole("MasterdataRead") || user.IsInRole("MasterdataWrite");
        hasAdminRole = user.IsInRole("AdminRead") || user.IsInRole("AdminWrite");

        await base.OnInitializedAsync();
    }

    private void OnClick(string action)
    {
        // Any string not in the list leads to no navigation at all.
        if (validActions.Contains(action))
        {
            // Both branches of the conditional give the action itself, so clicking the persons
            // tile navigates to the relative path persons.
            nav.NavigateTo(action == "companies" ? "companies" : action);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container d-sm-flex flex-column");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row jalrevio-title");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-sm-flex");
        builder.OpenComponent<RadzenButton>(6);
        builder.AddComponentParameter(7, "Icon", "arrow_back");
        // The back arrow invokes OnBack; passing this as the receiver makes the component
        // re-render after the callback.
        builder.AddComponentParameter(8, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnBack));
        builder.CloseComponent();
        builder.AddMarkupContent(9, "<h3 class=\"mb-0 ms-2\">Stammdaten</h3>");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "row jalrevio-content flex-column");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "row");
        // Each of the two tile rows takes half the height of the content area.
        builder.AddAttribute(14, "Style", "height: 50%");
        // Opening a region starts a fresh sequence space, letting AddTile reuse its numbers 0 to
        // 10 for every tile without clashing with the frames here or with other tiles.
        builder.OpenRegion(15);
        AddTile(builder, "companies", "home", "Unternehmen", hasMasterdataRole);
        builder.CloseRegion();
        builder.OpenRegion(16);
        AddTile(builder, "persons", "people", "Personen", hasMasterdataRole);
        builder.CloseRegion();
        builder.OpenRegion(17);
        AddTile(builder, "memberroles", "security", "Funktion im Arbeitsschutz", hasMasterdataRole);
        builder.CloseRegion();
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "row");
        builder.AddAttribute(20, "Style", "height: 50%");
        builder.OpenRegion(21);
        AddTile(builder, "subdivisions", "extension", "Einträge für Teilbegehungen", hasMasterdataRole);
        builder.CloseRegion();
        builder.OpenRegion(22);
        AddTile(builder, "departments", "account_balance", "Bereiche", hasAdminRole);
        builder.CloseRegion();
        builder.OpenRegion(23);
        AddTile(builder, "users", "account_circle", "Benutzer", hasAdminRole);
        builder.CloseRegion();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds one tile: a col-sm-4 column holding an info-styled RadzenButton whose content is the
    /// icon above a text label. With three tiles per row, each row fills the twelve-column grid.
    /// </summary>
    private void AddTile(RenderTreeBuilder builder, string action, string icon, string text, bool enabled)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-sm-4");
        builder.OpenComponent<RadzenButton>(2);
        builder.AddComponentParameter(3, "class", "jalrevio-tile");
        builder.AddComponentParameter(4, "ButtonStyle", ButtonStyle.Info);
        // The lambda captures this call's action, so each button passes its own target to OnClick.
        builder.AddComponentParameter(5, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClick(action)));
        // Disabled is the negation of enabled, so a user without the matching role cannot click
        // that tile.
        builder.AddComponentParameter(6, "Disabled", !enabled);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<RadzenIcon>(8);
            content.AddComponentParameter(9, "Icon", icon);
            content.CloseComponent();
            // The label is placed in its own div below the icon.
            content.AddMarkupContent(10, $"<div>{text}</div>");
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
