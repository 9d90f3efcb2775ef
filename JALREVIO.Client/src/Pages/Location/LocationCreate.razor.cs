/*
 * Renders the page for creating a location. It seeds an empty LocationDTO and loads the persons,
 * departments and categories that the wizard offers for selection. It passes these and its
 * callbacks into a LocationWizard, wrapped in a cascading IsLoading flag. On a valid submit it
 * sends the DTO to the repository and resets the form's modified state. It then either opens the
 * paying-office editor for the newly created record or goes back.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace JALREVIO.Client.Pages.Location;

[Authorize]
[Authorize(Roles = "PayingOfficesWrite")]
[Route("/locations/create")]
public class LocationCreate : BasePageComponent
{
    [Inject] private NavigationManager nav { get; set; }
    [Inject] private IPersonsRepo persRepo { get; set; }
    [Inject] private IIdentityRepo identRepo { get; set; }
    [Inject] private ILocationsRepo repo { get; set; }
    [CascadingParameter(Name = "MessageBox")] protected Helpers.IMessageBox? MessageBox { get; set; }

    private LocationDTO loc = new();
    private List<Person> allPers = [];
    private List<Department> allDepts = [];
    private List<Category> allCategories = [];

    protected override async Task OnInitializedAsync()
    {
        try
        {
            loc = new();
            // New locations start with HasPayingOffice set, before any of the selection lists are
            // loaded.
            loc.HasPayingOffice = true;
            allPers = await persRepo.GetAll();
            allDepts = await identRepo.GetAllDepartments();
            allCategories = await repo.GetAllCategories();
            // IsLoading is cleared on the success path and again in the catch block, so the
            // cascaded flag does not stay set after a failed load.
            IsLoading = false;
        }
        catch (Exception e)
        {
            await MessageBox.Show("Das Gebäude konnte nicht erstellt werden.", "Fehler");
            IsLoading = false;
        }
    }

    private async Task onValidSubmit(bool switchToPayingOffice)
    {
        try
        {
            // The navigation target below uses the Id of the object Create returns rather than
            // anything on loc.
            var location = await repo.Create(loc);
            // Clears the edit context's modified flags before leaving the page, so the form no
            // longer counts the saved values as pending edits; FormComponent is set by the
            // reference capture in BuildRenderTree.
            FormComponent.Form.EditContext.MarkAsUnmodified();
            // The bool comes from the wizard through OnValidSubmit: true opens the paying-office
            // editor for the new Id, false goes back.
            if (switchToPayingOffice)
                nav.NavigateTo($"payingoffices/locationedit/{location!.Id}");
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
        // Sequence numbers are fixed literals so the renderer can match frames between renders
        // when diffing.
        builder.OpenComponent<CascadingValue<bool>>(0);
        builder.AddComponentParameter(1, "Value", IsLoading);
        builder.AddComponentParameter(2, "Name", "IsLoading");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<LocationWizard>(4);
            content.AddComponentParameter(5, "Title", "Neues Gebäude");
            content.AddComponentParameter(6, "LocationDTO", loc);
            content.AddComponentParameter(7, "AllPersons", allPers);
            content.AddComponentParameter(8, "AllDepartments", allDepts);
            content.AddComponentParameter(9, "AllCategories", allCategories);
            content.AddComponentParameter(10, "OnValidSubmit", EventCallback.Factory.Create<bool>(this, onValidSubmit));
            content.AddComponentParameter(11, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
            content.AddComponentParameter(12, "OnBack", EventCallback.Factory.Create(this, OnBack));
            // Stores the rendered wizard instance in FormComponent after rendering, which
            // onValidSubmit later uses to reach the wizard's form.
            content.AddComponentReferenceCapture(13, value => FormComponent = (LocationWizard)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
