/*
 * Backs a page that shows and edits the one paying office chosen by PayingOfficeId, open to
 * holders of either the read or the write role. On initialization it derives read-only mode from
 * the user's roles, loads the record, and then loads the department and person lists. On valid
 * submit it sends the DTO to Update and goes back. Errors in either step are caught and reported
 * through the cascaded message box.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Radzen;
using System.Net.Http.Json;

namespace JALREVIO.Client.Pages.PayingOffices;

[Authorize]
[AuthorizeRoles("PayingOfficesRead", "PayingOfficesWrite")]
public partial class PayingOfficeEdit : BasePageComponent
{
    private PayingOfficeDTO po = new();
    /// <summary>
    /// Starts true so the form stays locked until the role check has run.
    /// </summary>
    private bool readOnly = true;
    private List<Department> allDepts = [];
    private List<Person> allPers = [];

    [Inject] private NavigationManager nav { get; set; } = null!;
    [Inject] private ILocationsRepo locRepo { get; set; } = null!;
    [Inject] private IPersonsRepo persRepo { get; set; } = null!;
    [Inject] private IIdentityRepo identRepo { get; set; } = null!;
    [Inject] private IPayingOfficeRepo repo { get; set; } = null!;
    [Inject] private AuthenticationStateProvider auth { get; set; } = null!;
    [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; } = null!;

    [Parameter] public int PayingOfficeId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            var authState = await auth.GetAuthenticationStateAsync();
            var user = authState?.User;
            // Only the write role unlocks editing. A user with just PayingOfficesRead keeps
            // readOnly true.
            readOnly = !user.IsInRole("PayingOfficesWrite");

            po = await repo.GetById(PayingOfficeId);
            IsLoading = false;

            allDepts = await identRepo.GetAllDepartments();
            allPers = await persRepo.GetAll();
        }
        catch (Exception)
        {
            await MessageBox.Show("Die Geschäftsstelle konnte nicht geladen werden.", "Fehler");
            // Also cleared here so that a failed load does not leave the page in its loading
            // state.
            IsLoading = false;
        }
    }

    private async Task onValidSubmit()
    {
        try
        {
            await repo.Update(po);

            FormComponent.Form.EditContext.MarkAsUnmodified();
            OnBack();
        }
        catch (Exception)
        {
            await MessageBox.Show("Die Änderungen konnten nicht gespeichert werden.", "Fehler");
        }
    }
}
