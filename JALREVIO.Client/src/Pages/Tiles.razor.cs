/*
 * Reads the signed-in user's roles once at initialization into one flag per tile area, and on a
 * click navigates to the tile's route only when the action is on the list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

using Radzen;

namespace JALREVIO.Client.Pages;

[Authorize]
public partial class Tiles
{
    /// <summary>
    /// OnClick ignores any action not in this list, so for example "reports" does nothing.
    /// </summary>
    List<string> validActions = new List<string>() { "locations", "checklists", "defects", "measures", "effectiveness", "masterdata" };

    [Inject]
    private AuthenticationStateProvider auth { get; set; }
    [Inject]
    private NavigationManager nav { get; set; }

    bool hasPayingOfficesRole;
    bool hasChecklistsRole;
    bool hasDefectsRole;
    bool hasMeasuresRole;
    bool hasEffectivenessRole;
    bool hasAdminRole;

    protected override async Task OnInitializedAsync()
    {
        var authState = await auth.GetAuthenticationStateAsync();

        var user = authState.User;

        hasPayingOfficesRole = user.IsInRole("PayingOfficesRead") || user.IsInRole("PayingOfficesWrite");
        hasChecklistsRole = user.IsInRole("ChecklistsRead") || user.IsInRole("ChecklistsWrite");
        hasDefectsRole = user.IsInRole("DefectsRead") || user.IsInRole("DefectsWrite");
        hasMeasuresRole = user.IsInRole("MeasuresRead") || user.IsInRole("MeasuresWrite");
        hasEffectivenessRole = user.IsInRole("EffectivenessRead") || user.IsInRole("EffectivenessWrite");
        // Set for read-only masterdata access as well as for either admin role.
        hasAdminRole = user.IsInRole("MasterdataRead") || user.IsInRole("AdminRead") || user.IsInRole("AdminWrite");

        await base.OnInitializedAsync();
    }

    private void OnClick(string action)
    {
        // The action string is used as a relative route, and passing false for forceLoad keeps
        // navigation on the client.
        if (validActions.Contains(action))
            nav.NavigateTo(action, false, false);
    }
}
