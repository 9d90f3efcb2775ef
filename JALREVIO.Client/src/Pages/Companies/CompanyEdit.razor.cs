/*
 * Loads the company with a fixed id together with all persons, departments and categories, then
 * passes them to a CompanyWizard that is rendered inside a cascading IsLoading value. Saving sends
 * the edited DTO to the companies repository, clears the form's modified state and navigates back.
 * Report requests build a report URL and start a browser download. Failures while loading, saving
 * or creating a report are shown as error messages.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Client.Pages.Companies;

[Authorize]
[AuthorizeRoles("MasterdataRead", "MasterdataWrite")]
[Route("/companies")]
public class CompanyEdit : BasePageComponent
{
    [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; } = null!;

    [Inject] private NavigationManager nav { get; set; } = null!;
    [Inject] private JalrevioJs js { get; set; } = null!;
    [Inject] private IReportsRepo rpt { get; set; } = null!;
    [Inject] private IMemberRolesRepo rolesRepo { get; set; } = null!;
    [Inject] private IPersonsRepo persRepo { get; set; } = null!;
    [Inject] private IIdentityRepo identRepo { get; set; } = null!;
    [Inject] private ICompaniesRepo repo { get; set; } = null!;

    /// <summary>
    /// The page always edits the company with this id, and the route carries no id.
    /// </summary>
    private const int companyId = 1;
    private CompanyDTO companyDTO = new();
    private List<Person> allPers = [];
    private List<Department> allDepts = [];
    private List<Category> allCategories = [];

    /// <summary>
    /// The four loads run one after another. If any of them throws, the lists not yet loaded keep
    /// their empty defaults, and IsLoading is still cleared so the wizard renders.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            companyDTO = await repo.GetById(companyId);
            allPers = await persRepo.GetAll();
            allDepts = await identRepo.GetAllDepartments();
            allCategories = await repo.GetAllCategories();
            IsLoading = false;
        }
        catch (Exception)
        {
            await MessageBox.Show("Das Unternehmen konnte nicht geladen werden.", "Fehler");
            IsLoading = false;
        }
    }

    private async Task onValidSubmit()
    {
        try
        {
            await repo.Update(companyDTO);
            // This runs only after Update succeeds. If Update throws, the form stays modified and
            // the page does not navigate away.
            FormComponent!.Form!.EditContext!.MarkAsUnmodified();
            OnBack();
        }
        catch (Exception)
        {
            await MessageBox.Show("Das Unternehmen konnte nicht gespeichert werden.", "Fehler");
        }
    }

    private async Task onReport(string reportName)
    {
        await ModalTaskWithErrorMessage(async () =>
        {
            // For example, "TotalReport" sends id -1 and any other report name sends
            // companyDTO.Id.
            var id = (reportName == "TotalReport") ? -1 : companyDTO.Id;
            var primaryColor = "organisation";
            var url = rpt.GetReportUrl(reportName, id, primaryColor);
            await js.TriggerFileDownloadAsync("", url);
        }, "Der Bericht konnte nicht erstellt werden.");
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Blazor diffing needs sequence numbers 0 to 14 to stay fixed at each call site.
        builder.OpenComponent<CascadingValue<bool>>(0);
        builder.AddComponentParameter(1, "Value", IsLoading);
        builder.AddComponentParameter(2, "Name", "IsLoading");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CompanyWizard>(4);
            content.AddComponentParameter(5, "Title", "Unternehmensdaten");
            content.AddComponentParameter(6, "CompanyDTO", companyDTO);
            content.AddComponentParameter(7, "AllPersons", allPers);
            content.AddComponentParameter(8, "AllDepartments", allDepts);
            content.AddComponentParameter(9, "AllCategories", allCategories);
            // Create<bool> wraps the parameterless onValidSubmit, so the bool value that the
            // wizard passes is ignored.
            content.AddComponentParameter(10, "OnValidSubmit", EventCallback.Factory.Create<bool>(this, onValidSubmit));
            content.AddComponentParameter(11, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
            content.AddComponentParameter(12, "OnBack", EventCallback.Factory.Create(this, OnBack));
            content.AddComponentParameter(13, "OnReport", EventCallback.Factory.Create<string>(this, onReport));
            // FormComponent, which onValidSubmit dereferences, is assigned here only after the
            // wizard has been rendered.
            content.AddComponentReferenceCapture(14, value => FormComponent = (CompanyWizard)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
