/*
 * Lists all departments for users in the AdminRead or AdminWrite roles and sends create and edit
 * to separate routes. On load it reads the signed-in user's department id and fetches the list
 * inside one error-messaged task. A delete is confirmed first, then sent to the repository, and
 * only then is the row removed locally and the grid reloaded.
 */
using Blazored.FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.Identities;

[Authorize]
[AuthorizeRoles("AdminRead", "AdminWrite")]
[Route("/departments")]
public partial class DepartmentIndex : BasePageComponent
{
    [Inject]
    private AuthenticationStateProvider auth { get; set; } = null!;
    [Inject]
    private NavigationManager nav { get; set; } = null!;
    [Inject]
    private IIdentityRepo repo { get; set; } = null!;

    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox MessageBox { get => _messageBox; set => _messageBox = value; }
    
    private List<Department> items = new List<Department>();
    

    private bool hasDept = true;

    protected override async Task OnInitializedAsync()
    {
        await ModalTaskWithErrorMessage(async () =>
        {
            var state = await auth.GetAuthenticationStateAsync();
            // False when DepartmentId() returns null for the current user.
            hasDept = state.User.DepartmentId() != null;
            items = await repo.GetAllDepartments();
        }, "Die Bereiche konnten nicht geladen werden.");
    }

    private async Task onInsertRow()
    {
        try
        {
            // A relative path, resolved against the app's base URI, with no forced reload and a
            // new history entry rather than a replaced one.
            nav.NavigateTo("departments/create", false, false);
        }
        catch (Exception)
        {
            await MessageBox.Show("Der Bereich kann nicht angelegt werden.", "Fehler");
        }
    }

    private async Task onEditRow(Department item)
    {
        try
        {
            nav.NavigateTo($"departments/edit/{item.Id}", false, false);
        }
        catch (Exception)
        {
            await MessageBox.Show("Der Bereich kann nicht bearbeitet werden.", "Fehler");
        }
    }

    private async Task onDeleteRow(Department item)
    {
        try
        {
            var result = await MessageBox.Confirm(
                $"Wollen Sie den Bereich \"{item.Description}\" wirklich löschen?",
                "Löschen bestätigen", new ConfirmOptions() { OkButtonText = "Ja", CancelButtonText = "Nein" });
            // Any result other than true deletes nothing.
            if (result == true)
            {
                IsLoading = true;
                // The server delete runs first, so if it throws, the row stays in items and the
                // grid is unchanged.
                await repo.DeleteDepartment(item.Id);
                items.Remove(item);
                // Grid comes from the base page, and if it is not a RadzenDataGrid<Department>,
                // the cast throws and the catch shows the failure message.
                await ((RadzenDataGrid<Department>)Grid).Reload();
                IsLoading = false;
            }
        }
        catch (Exception)
        {
            await MessageBox.Show("Der Bereich konnte nicht gelöscht werden.", "Fehler");
            // Reset here as well, so a failed delete does not leave the page in its loading state.
            IsLoading = false;
        }
    }
}
