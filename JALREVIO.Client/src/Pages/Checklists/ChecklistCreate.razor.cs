/*
 * Page for users in the ChecklistsWrite role that creates a new checklist with today's date as its
 * target. OnInitializedAsync loads the subdivisions first and then fetches the other lookup lists
 * concurrently. OnValidSubmit passes the same checklistDTO to the repository and leaves the page
 * through OnBack. The base-class IsLoading flag covers both phases.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;

namespace JALREVIO.Client.Pages.Checklists;

[Authorize]
[Authorize(Roles = "ChecklistsWrite")]
[Route("/checklists/create")]
public partial class ChecklistCreate : BasePageComponent
{
    /// <summary>
    /// Replaced during initialization; this instance is the one OnValidSubmit passes to
    /// repo.Create.
    /// </summary>
    private ChecklistDTO checklistDTO = new();
    /// <summary>
    /// Lookup lists start empty so they are never null, even if loading fails.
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

    [CascadingParameter(Name = "MessageBox")] protected IMessageBox? MessageBox { get; set; }
    [Inject] private NavigationManager nav { get; set; }
    [Inject] private IPayingOfficeRepo poRepo { get; set; }
    [Inject] private ILocationsRepo locRepo { get; set; }
    [Inject] private ICompaniesRepo compRepo { get; set; }
    [Inject] private IPersonsRepo persRepo { get; set; }
    [Inject] private ISubdivisionsRepo subdivRepo { get; set; }
    [Inject] private IMemberRolesRepo rolesRepo { get; set; }
    [Inject] private IIdentityRepo identRepo { get; set; }
    [Inject] private IChecklistsRepo repo { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Neues ChecklistDTO anlegen
            checklistDTO = new ChecklistDTO
            {
                TargetDate = DateTime.Now.Date,
            };
            // Start with empty area and member collections rather than null.
            checklistDTO.Areas = new();
            checklistDTO.ChecklistsMembers = new();

            // Aufbaudaten aus DB holen
            allSubdivisions = await subdivRepo.GetAll();
            // Cleared once the subdivisions arrive; the finally block clears it again whether or
            // not the remaining loads succeed.
            IsLoading = false;

            // These calls are started without being awaited, so the lookups run concurrently.
            var allDeptsTask = identRepo.GetAllDepartments();
            var allPersonsTask = persRepo.GetAll();
            var companyDTOTask = compRepo.GetById(1);
            var allScopesTask = repo.GetScopes();
            var allCatalogAreasTask = compRepo.GetAllCatalogAreas();
            var allPOsTask = poRepo.GetSelectList();
            var allLocationsTask = locRepo.GetSelectList();
            var allMemberRolesTask = rolesRepo.GetAll();

            // If any task faults, WhenAll throws into the catch below and none of the assignments
            // that follow run, so those lists stay empty.
            await Task.WhenAll(allDeptsTask, allPersonsTask, companyDTOTask, allPOsTask, allLocationsTask, allMemberRolesTask, allScopesTask, allCatalogAreasTask);

            // The tasks have already completed here, so each await just returns its result.
            allDepts = await allDeptsTask;
            allPersons = await allPersonsTask;
            companyDTO = await companyDTOTask;
            allPOs = await allPOsTask;
            allLocations = await allLocationsTask;
            allMemberRoles = await allMemberRolesTask;
            allScopes = await allScopesTask;
            allCatalogAreas = await allCatalogAreasTask;
        }
        catch (Exception)
        {
            await MessageBox.Show("Notwendige Daten konnten nicht geladen werden.", "Fehler");
        }
        finally
        {
            IsLoading = false;
        }
    }

    private async Task OnValidSubmit()
    {
        try
        {
            // The inner finally clears the loading flag before the outer catch shows its message.
            try
            {
                IsLoading = true;
                // Erstmal nur anlegen
                await repo.Create(checklistDTO);

                // Reached only after Create succeeds; on failure the edit context stays modified
                // and the page stays open.
                FormComponent.Form.EditContext.MarkAsUnmodified();
                OnBack();
            }
            finally
            {
                IsLoading = false;
            }
        }
        catch (Exception)
        {
            await MessageBox.Show("Die Beurteilung konnte nicht erstellt werden.", "Fehler");
        }
    }
}
