/*
 * Backs a form for creating a paying office. On initialization it asks the repository for an empty
 * PayingOfficeDTO for the form to bind to, then loads every department and person for the form's
 * choices. On valid submit it sends the filled DTO to the repository's Create and goes back. A
 * failure in either step is caught and shown in the cascaded message box.
 */
using System.Reflection.Metadata;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Radzen;
using System.Net.Http.Json;
using Microsoft.JSInterop;

namespace JALREVIO.Client.Pages.PayingOffices;

[Authorize]
[Authorize(Roles = "PayingOfficesWrite")]
public partial class PayingOfficeCreate : BasePageComponent
{
    /// <summary>
    /// Bound form model. It is replaced by the repository's empty template, so the initial new()
    /// only covers the time before that call returns.
    /// </summary>
    private PayingOfficeDTO po = new();
    private List<Department> allDepts = [];
    private List<Person> allPers = [];

    [Inject] private NavigationManager nav { get; set; } = null!;
    [Inject] private ILocationsRepo locRepo { get; set; } = null!;
    [Inject] private IPersonsRepo persRepo { get; set; } = null!;
    [Inject] private IIdentityRepo identRepo { get; set; } = null!;
    [Inject] private IPayingOfficeRepo repo { get; set; } = null!;
    [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            po = await repo.GetEmpty();
            // The loading flag is cleared as soon as the template exists, before the department
            // and person lists have arrived.
            IsLoading = false;

            allDepts = await identRepo.GetAllDepartments();
            allPers = await persRepo.GetAll();
        }
        catch (Exception)
        {
            await MessageBox.Show("Die Geschäftsstelle konnte nicht erstellt werden.", "Fehler");
            IsLoading = false;
        }
    }

    private async Task onValidSubmit()
    {
        try
        {
            await repo.Create(po);

            // Runs only after Create succeeds, so the form no longer counts as modified when
            // leaving. If Create fails, this step and OnBack are skipped and the user stays on the
            // form.
            FormComponent.Form.EditContext.MarkAsUnmodified();
            OnBack();
        }
        catch (Exception)
        {
            await MessageBox.Show("Die Geschäftsstelle konnte nicht erstellt werden.", "Fehler");
        }
    }
}
