using JALREVIO.Client.Pages.MasterData;
using JALREVIO.Client.Repository;
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Radzen.Blazor;
using Radzen;

namespace JALREVIO.Client.Shared;

/// <summary>
/// Drop-down of persons whose add button opens a dialog that creates a person, puts it first in
/// the list and selects it.
/// </summary>
[Authorize]
public partial class ExtendablePersonDropDown
{
    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox MessageBox { get; set; } = default!;

    [CascadingParameter]
    private EditContext? FormEditContext { get; set; }

    [Parameter]
    public int? Value { get; set; }

    [Parameter]
    public EventCallback<int?> ValueChanged { get; set; }

    [Parameter]
    public List<Person>? Data { get; set; }

    [Parameter]
    public string ValueFieldName { get; set; } = null!;

    [Parameter]
    public bool Disabled { get; set; }

    private Person person = new Person();
    private int? currValue;
    private bool currDisabled;
    private List<Person>? currData;
    private bool shouldRender = true;
    private RadzenDropDown<int?> dropDown = default!;

    protected override Task OnParametersSetAsync()
    {
        // Renders again only when the parent passes a different Value, Disabled or Data, so
        // unrelated parent re-renders leave the open drop-down and its filter alone.
        shouldRender = (Value != currValue || Disabled != currDisabled || !ReferenceEquals(Data, currData));
        currValue = Value;
        currDisabled = Disabled;
        currData = Data;
        return base.OnParametersSetAsync();
    }

    protected override bool ShouldRender()
    {
        return shouldRender;
    }

    async Task onChange(object value)
    {
        // The user's own pick has to render even if the parent hands back the same Value.
        shouldRender = true;
        await ValueChanged.InvokeAsync((int?)value);
    }

    [Inject]
    DialogService dlg { get; set; } = default!;
    [Inject]
    IIdentityRepo identityRepo { get; set; } = default!;
    [Inject]
    IMemberRolesRepo rolesRepo { get; set; } = default!;
    [Inject]
    IPersonsRepo repo { get; set; } = default!;

    async Task onAddClick()
    {
        person = new Person();
        List<Department> allDepts;
        List<MemberRole> allRoles;
        try
        {
            // The person form offers departments and member roles, so both are loaded first.
            allDepts = await identityRepo.GetAllDepartments();
            allRoles = await rolesRepo.GetAll();
        }
        catch (Exception)
        {
            await MessageBox.Show("Notwendige Daten konnten nicht geladen werden.", "Fehler");
            return;
        }
        var result = await dlg.OpenAsync<PersonForm>("Personen erweitern",
            new Dictionary<string, object>()
            {
                {nameof(PersonForm.Title), "Neue Person"},
                {nameof(PersonForm.IsDialog), true},
                {nameof(PersonForm.Person), person},
                {nameof(PersonForm.AllDepartments), allDepts},
                {nameof(PersonForm.AllMemberRoles), allRoles},
                {nameof(PersonForm.OnValidSubmit), onValidSubmit},
                {nameof(PersonForm.OnCancel), onCancelWrapper},
                {nameof(PersonForm.OnBack), onCancelWrapper},
            }, new DialogOptions { Width = "700px", Height = "530px" });
    }

    /// <summary>
    /// Built as a plain Action, so the async body runs fire-and-forget: errors after the first
    /// await reach only this catch, and no render is triggered automatically.
    /// </summary>
    EventCallback onValidSubmit => new EventCallback(null, new Action(async () =>
    {
        try
        {
            shouldRender = true;
            var created = await repo.Create(person);
            dlg.Close();
            // The new entry goes to the front of the caller's list, so the caller must pass a
            // non-null, mutable Data list it shares with this component.
            Data!.Insert(0, created);
            Value = created.Id;
            await ValueChanged.InvokeAsync(created.Id);
            // Runs after the parent has stored the new id, as in onChange, so validation of the
            // named field sees it.
            if (!string.IsNullOrEmpty(ValueFieldName))
                FormEditContext?.NotifyFieldChanged(FormEditContext.Field(ValueFieldName));
        }
        catch (Exception)
        {
            // Any failure, including a failed create, shows a message and closes the dialog; the
            // selection stays unchanged.
            await MessageBox.Show("Die Person konnte nicht gespeichert werden.", "Fehler");
            dlg.Close();
        }
    }));

    EventCallback onCancelWrapper => new EventCallback(null, new Action(() =>
    {
        onCancel();
    }));

    private void onCancel()
    {
        dlg.Close();
    }
}
