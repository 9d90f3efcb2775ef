/*
 * Shows an existing location, loaded by the route's LocationId, in the same LocationWizard used
 * for creation, together with the person, department and category lists. The current user's roles
 * decide whether the wizard is editable. Without PayingOfficesWrite it is passed Disabled and
 * titled for viewing only. Saving writes loc back through the repository and resets the form's
 * modified state. It then either goes back or opens the paying-office editor for this location,
 * which the wizard can also reach without saving through OnShowPayingOffice.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace JALREVIO.Client.Pages.Location;

[Authorize]
[AuthorizeRoles("PayingOfficesRead", "PayingOfficesWrite")]
[Route("/locations/edit/{LocationId:int}")]
public class LocationEdit : BasePageComponent
{
    [Inject] private NavigationManager nav { get; set; }
    [Inject] private IMemberRolesRepo rolesRepo { get; set; }
    [Inject] private IPersonsRepo persRepo { get; set; }
    [Inject] private IIdentityRepo identRepo { get; set; }
    [Inject] private ILocationsRepo repo { get; set; }
    [Inject] private AuthenticationStateProvider auth { get; set; }
    [CascadingParameter(Name = "MessageBox")] protected Helpers.IMessageBox? MessageBox { get; set; }

    [Parameter] public int LocationId { get; set; }

    private LocationDTO loc = new();
    /// <summary>
    /// Starts as true, so the wizard is rendered disabled unless the role check in
    /// OnInitializedAsync finds the write role.
    /// </summary>
    private bool readOnly = true;
    private List<Person> allPers = [];
    private List<Department> allDepts = [];
    private List<Category> allCategories = [];

    protected override async Task OnInitializedAsync()
    {
        try
        {
            var user = (await auth.GetAuthenticationStateAsync())?.User;
            // A user holding only PayingOfficesRead keeps readOnly true; holding
            // PayingOfficesWrite makes it false.
            readOnly = !user.IsInRole("PayingOfficesWrite");

            // Replaces the placeholder DTO created by the field initializer with the stored
            // location.
            loc = await repo.GetById(LocationId);
            allPers = await persRepo.GetAll();
            allDepts = await identRepo.GetAllDepartments();
            allCategories = await repo.GetAllCategories();
            // IsLoading is cleared here and in the catch block, so the cascaded flag ends up false
            // whether loading succeeds or fails.
            IsLoading = false;
        }
        catch (Exception e)
        {
            await MessageBox.Show("Das Gebäude konnte nicht geladen werden.", "Fehler");
            IsLoading = false;
        }
    }

    private async Task onValidSubmit(bool switchToPayingOffice)
    {
        try
        {
            // Update is given the same loc instance the wizard edited, so its existing Id stays
            // valid for the paying-office link below.
            await repo.Update(loc);
            // Resets the modified flags of the wizard's edit context, reached through the
            // FormComponent captured in BuildRenderTree, before navigating away.
            FormComponent.Form.EditContext.MarkAsUnmodified();
            if (switchToPayingOffice)
                nav.NavigateTo($"payingoffices/locationedit/{loc.Id}");
            else
                OnBack();
        }
        catch (Exception e)
        {
            await MessageBox.Show("Das Gebäude konnte nicht gespeichert werden.", "Fehler");
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<bool>>(0);
        builder.AddComponentParameter(1, "Value", IsLoading);
        builder.AddComponentParameter(2, "Name", "IsLoading");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<LocationWizard>(4);
            // Title and Disabled both follow readOnly, so read-only users get the same wizard with
            // a viewing title and its inputs disabled.
            content.AddComponentParameter(5, "Title", readOnly ? "Gebäude anzeigen" : "Gebäude ändern");
            content.AddComponentParameter(6, "Disabled", readOnly);
            content.AddComponentParameter(7, "LocationDTO", loc);
            content.AddComponentParameter(8, "AllPersons", allPers);
            content.AddComponentParameter(9, "AllDepartments", allDepts);
            content.AddComponentParameter(10, "AllCategories", allCategories);
            content.AddComponentParameter(11, "OnValidSubmit", EventCallback.Factory.Create<bool>(this, onValidSubmit));
            content.AddComponentParameter(12, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
            content.AddComponentParameter(13, "OnBack", EventCallback.Factory.Create(this, OnBack));
            // Navigates straight to the paying-office editor without calling Update, so changes
            // not yet submitted are not written.
            content.AddComponentParameter(14, "OnShowPayingOffice", EventCallback.Factory.Create(this, () => nav.NavigateTo($"payingoffices/locationedit/{loc.Id}")));
            // Captures the wizard instance after rendering so onValidSubmit can reach its form.
            content.AddComponentReferenceCapture(15, value => FormComponent = (LocationWizard)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
