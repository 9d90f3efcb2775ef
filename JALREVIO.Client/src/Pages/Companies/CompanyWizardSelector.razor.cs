/*
 * Authorized-only component listing selectable categories inside a cascading edit form, which
 * disables any child whose parent is unselected.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Authorization;

namespace JALREVIO.Client.Pages.Companies;

[Authorize]
public partial class CompanyWizardSelector
{
    [CascadingParameter] private EditContext FormEditContext { get; set; }

    [Parameter] public List<Selectable<Category>> SelectableCategories { get; set; } = new();

    [Parameter] public string Title { get; set; }
    [Parameter] public EventCallback OnStepDataChange { get; set; }
    [Parameter] public string FieldName { get; set; }
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// Both arguments are ignored; only the field named by FieldName is reported as changed.
    /// </summary>
    private void onSwitch(bool? value, Selectable<Category> selectableCategory)
    {
        FormEditContext.NotifyFieldChanged(FormEditContext.Field(this.FieldName));
    }

    private bool IsDisabled(Selectable<Category> selectableCategory)
    {
        // Find returns null when no listed Id matches ParentCategoryId, so the category stays
        // enabled. A found parent with Selected false disables it.
        var parent = SelectableCategories.Find(x => x.Item.Id == selectableCategory.Item.ParentCategoryId);

        return !(parent?.Selected ?? true);
    }
}
