/*
 * Shows one checklist, chosen by the integer id in the route, inside a wizard component that users
 * can either view or edit. On initialization it loads the checklist and decides read-only mode
 * from the user's role and the checklist's state and version. It then fills the lookup-list
 * fields, which the render tree passes to the wizard along with a cascaded loading flag and the
 * submit, cancel and back callbacks. A valid submit sends the edited checklist back through the
 * repository and leaves through OnBack. Load and save failures each end in an error message box.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using System.Security.Claims;

namespace JALREVIO.Client.Pages.Checklists;

[Authorize]
[AuthorizeRoles(["ChecklistsRead", "ChecklistsWrite"])]
[Route("/checklists/edit/{ChecklistId:int}")]
public class ChecklistEdit : BasePageComponent
{
    [Inject] private NavigationManager nav { get; set; } = default!;

    [Inject] private IPayingOfficeRepo poRepo { get; set; } = default!;
    [Inject] private ILocationsRepo locRepo { get; set; } = default!;
    [Inject] private ICompaniesRepo compRepo { get; set; } = default!;
    [Inject] private IPersonsRepo persRepo { get; set; } = default!;
    [Inject] private ISubdivisionsRepo subdivRepo { get; set; } = default!;
    [Inject] private IMemberRolesRepo rolesRepo { get; set; } = default!;
    [Inject] private IIdentityRepo identRepo { get; set; } = default!;

    [Inject] private IChecklistsRepo repo { get; set; } = default!;
    [Inject] private AuthenticationStateProvider auth { get; set; } = default!;

    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox MessageBox { get; set; } = default!;

    [Parameter]
    public int ChecklistId { get; set; } = 0;

    /// <summary>
    /// Replaced by the repository result during initialization; the wizard edits this same
    /// instance, and OnValidSubmit sends it to Update.
    /// </summary>
    private ChecklistDTO checklistDTO = new();
    /// <summary>
    /// Starts true so the wizard stays disabled until the role, state and version check has run.
    /// </summary>
    private bool readOnly = true;

    /// <summary>
    /// The lookup lists start empty because Blazor renders after the first await in
    /// OnInitializedAsync, so the wizard receives non-null collections before loading finishes.
    /// </summary>
    private List<Department> allDepts = new();
    private List<Person> allPersons = new();
    private CompanyDTO companyDTO = new();
    private List<PayingOfficeSelectDTO> allPOs = new();
    private List<LocationSelectDTO> allLocations = new();
    private List<MemberRole> allMemberRoles = new();
    private List<Subdivision> allSubdivisions = new();
    private List<AreaScope> allScopes = new();
    private List<IncludedAreaDTO> allCatalogAreas = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the renderer can match frames between renders;
        // keep them constant when adding parameters.
        builder.OpenComponent<CascadingValue<bool>>(0);
        builder.AddComponentParameter(1, "Value", IsLoading);
        builder.AddComponentParameter(2, "Name", "IsLoading");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<ChecklistWizard>(4);
            childBuilder.AddComponentParameter(5, "Title", readOnly ? "Beurteilung anzeigen" : "Beurteilung bearbeiten");
            childBuilder.AddComponentParameter(6, "Disabled", readOnly);
            childBuilder.AddComponentParameter(7, "ChecklistDTO", checklistDTO);
            childBuilder.AddComponentParameter(8, "AllDepartments", allDepts);
            childBuilder.AddComponentParameter(9, "AllPersons", allPersons);
            childBuilder.AddComponentParameter(10, "CompanyDTO", companyDTO);
            childBuilder.AddComponentParameter(11, "AllPayingOffices", allPOs);
            childBuilder.AddComponentParameter(12, "AllLocations", allLocations);
            childBuilder.AddComponentParameter(13, "AllMemberRoles", allMemberRoles);
            childBuilder.AddComponentParameter(14, "AllSubdivisions", allSubdivisions);
            childBuilder.AddComponentParameter(15, "AllScopes", allScopes);
            childBuilder.AddComponentParameter(16, "AllCatalogAreas", allCatalogAreas);
            childBuilder.AddComponentParameter(17, "OnValidSubmit", EventCallback.Factory.Create(this, OnValidSubmit));
            childBuilder.AddComponentParameter(18, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
            childBuilder.AddComponentParameter(19, "OnBack", EventCallback.Factory.Create(this, OnBack));
            // Stores the rendered wizard instance so OnValidSubmit can reach its form's
            // EditContext.
            childBuilder.AddComponentReferenceCapture(20, value => FormComponent = (ChecklistWizard)value);
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            var state = await auth.GetAuthenticationStateAsync();
            var user = state?.User;
            checklistDTO = await repo.GetById(ChecklistId);
            // The page is read-only unless the user holds ChecklistsWrite, the checklist is not
            // closed and it is the current version; any one of these failing
            // disables the wizard.
            readOnly = !user.IsInRole("ChecklistsWrite") || checklistDTO.State == ChecklistState.Closed ||
                !checklistDTO.IsCurrentVersion;

            // Subdivisions are awaited on their own, before the loading flag is set and the
            // parallel batch starts.
            allSubdivisions = await subdivRepo.GetAll();

            IsLoading = true;
            // These calls are started without awaiting, so all eight requests run at the same
            // time.
            var allDeptsTask = identRepo.GetAllDepartments();
            var allPersonsTask = persRepo.GetAll();
            var companyDTOTask = compRepo.GetById(1);
            var allScopesTask = repo.GetScopes();
            var allCatalogAreasTask = compRepo.GetAllCatalogAreas();
            var allPOsTask = poRepo.GetSelectList();
            var allLocationsTask = locRepo.GetSelectList();
            var allMemberRolesTask = rolesRepo.GetAll();

            // WhenAll completes only when every task has finished and throws if any of them
            // faulted, so none of the assignments below run after a failure.
            await Task.WhenAll(allDeptsTask, allPersonsTask, companyDTOTask, allPOsTask,
                allLocationsTask, allMemberRolesTask, allScopesTask, allCatalogAreasTask);

            // Every task has already completed at this point, so reading Result does not block.
            allDepts = allDeptsTask.Result;
            allPersons = allPersonsTask.Result;
            companyDTO = companyDTOTask.Result;
            allPOs = allPOsTask.Result;
            allLocations = allLocationsTask.Result;
            allMemberRoles = allMemberRolesTask.Result;
            allScopes = allScopesTask.Result;
            allCatalogAreas = allCatalogAreasTask.Result;
        }
        catch (Exception)
        {
            // Any failure above ends here, whether from authentication, the checklist or a lookup.
            // Fields assigned before the failure keep their new values, and the rest stay empty.
            await MessageBox.Show($"Die Beurteilung konnte nicht geladen werden.", "Fehler");
        }
        finally
        {
            // Clears the loading flag on both success and failure.
            IsLoading = false;
        }
    }

    private async Task OnValidSubmit()
    {
        try
        {
            // The inner finally clears the loading flag before the outer catch awaits the message
            // box, so loading has already ended when the error dialog opens.
            try
            {
                IsLoading = true;

                await repo.Update(checklistDTO);
                // Runs only after Update succeeded. It clears the edit context's modified state so
                // the form no longer reports pending changes. If Update throws, the state stays
                // modified and the page does not leave.
                FormComponent.Form.EditContext.MarkAsUnmodified();
                // The page leaves only after a successful save.
                OnBack();
            }
            finally
            {
                IsLoading = false;
            }
        }
        catch (Exception)
        {
            await MessageBox.Show($"Die Beurteilung konnte nicht gespeichert werden.", "Fehler");
        }
    }
}
