/*
 * A code-built Blazor component that shows the given persons in a Radzen data grid with three
 * columns: a selection checkbox, the description, and a role dropdown. Edits are written straight
 * onto the SelectablePerson objects the parent passed in. Each checkbox or role change then
 * notifies the cascading EditContext for the field named FieldName, so form validation sees it.
 * The header checkbox sets every item at once, and picking a role also marks that person selected.
 * Bulk changes reload the grid through the reference captured while rendering.
 */
using Blazored.FluentValidation;
using FluentValidation;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace JALREVIO.Client.Pages.Checklists
{
    [Authorize]
    public class SelectablePersonList : ComponentBase
    {
        /// <summary>
        /// The parent reads changes from these same objects, because Selected and MemberRoleId are
        /// set on them here and no callback is raised.
        /// </summary>
        [Parameter] public List<SelectablePerson> SelectableItems { get; set; } = new List<SelectablePerson>();
        [Parameter] public List<MemberRole> AllMemberRoles { get; set; } = new List<MemberRole>();

        [Parameter] public string Heading { get; set; } = "Beschreibung";

        /// <summary>
        /// This instance is replaced by the reference capture in BuildRenderTree once the grid
        /// renders, and Reload is called on the replacement.
        /// </summary>
        private RadzenDataGrid<SelectablePerson> grid = new RadzenDataGrid<SelectablePerson>();
        /// <summary>
        /// Only the header checkbox writes this flag; it is not derived from the items' Selected
        /// values.
        /// </summary>
        private bool SelectAll = false;

        /// <summary>
        /// Must come from an enclosing EditForm, because OnSelect and OnRoleChange dereference it
        /// without a null check.
        /// </summary>
        [CascadingParameter] private EditContext FormEditContext { get; set; }

        /// <summary>
        /// Der interne Form-Feldname (wird vom aufrufenden Form-Context gesetzt).
        /// </summary>
        [Parameter] public string FieldName { get; set; }

        [Parameter] public string EmptyText { get; set; } = "Keine Daten gefunden";


        [Parameter(CaptureUnmatchedValues = true)]
        public IDictionary<string, object> AdditionalAttributes { get; set; }

        /// <summary>
        /// The header checkbox passes "All" and row checkboxes pass "One". Only "All" changes items
        /// here and reloads the grid, since many rows change at once. For "One", the row's
        /// ValueChanged has already written person.Selected, so only the notification is left.
        /// </summary>
        private async Task OnSelect(bool value, string selectType)
        {
            if (selectType == "All")
            {
                foreach (var item in SelectableItems)
                {
                    // setze für alle Items den Wert
                    item.Selected = value;
                }
                // Field(FieldName) builds a FieldIdentifier on the EditContext's model, so
                // validation rules for that name run again.
                FormEditContext.NotifyFieldChanged(FormEditContext.Field(FieldName));
                await grid.Reload();
            }
            else
            {
                FormEditContext.NotifyFieldChanged(FormEditContext.Field(FieldName));
            }
        }

        /// <summary>
        /// The value argument is not read; the new role reaches item.MemberRoleId through the
        /// dropdown's ValueChanged binding.
        /// </summary>
        private async Task OnRoleChange(object value, SelectablePerson item)
        {
            // bei Rollenwechsel wird auch Checkbox genutzt
            item.Selected = true;
            FormEditContext.NotifyFieldChanged(FormEditContext.Field(FieldName));
            await grid.Reload();
        }

        /// <summary>
        /// Sequence numbers are fixed literals per call site, so Blazor's diff can match frames
        /// across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenDataGrid<SelectablePerson>>(0);
            builder.AddAttribute(1, "Style", "height: 95%");
            builder.AddAttribute(2, "Responsive", false);
            builder.AddAttribute(3, "Data", (IEnumerable<SelectablePerson>)SelectableItems);
            builder.AddAttribute(4, "Columns", (RenderFragment)RenderColumns);
            builder.AddComponentReferenceCapture(5, component => grid = (RadzenDataGrid<SelectablePerson>)component);
            builder.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            // Auswahlspalte
            builder.OpenComponent<RadzenDataGridColumn<SelectablePerson>>(0);
            builder.AddAttribute(1, "Property", "Selected");
            builder.AddAttribute(2, "Width", "40px");
            builder.AddAttribute(3, "HeaderTemplate", (RenderFragment)RenderSelectAllCheckBox);
            // The template is invoked once per row, giving each checkbox a closure over its own
            // person.
            builder.AddAttribute(4, "Template", (RenderFragment<SelectablePerson>)(person => b => RenderSelectCheckBox(b, person)));
            builder.CloseComponent();

            // Teilnehmer
            builder.OpenComponent<RadzenDataGridColumn<SelectablePerson>>(5);
            builder.AddAttribute(6, "Property", "Description");
            builder.AddAttribute(7, "Title", "Teilnehmer");
            builder.CloseComponent();

            // Funktion
            builder.OpenComponent<RadzenDataGridColumn<SelectablePerson>>(8);
            // The column is bound to ChecklistRole, but its cell template shows a dropdown that
            // edits MemberRoleId.
            builder.AddAttribute(9, "Property", "ChecklistRole");
            builder.AddAttribute(10, "Title", "Funktion");
            builder.AddAttribute(11, "Template", (RenderFragment<SelectablePerson>)(person => b => RenderRoleDropDown(b, person)));
            builder.CloseComponent();
        }

        private void RenderSelectAllCheckBox(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenCheckBox<bool>>(0);
            // Change runs the select-all logic, while ValueChanged only keeps SelectAll in step
            // with the box.
            builder.AddAttribute(1, "Change", EventCallback.Factory.Create<bool>(this, args => OnSelect(args, "All")));
            builder.AddAttribute(2, "Value", SelectAll);
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, newValue => SelectAll = newValue));
            builder.AddAttribute(4, "ValueExpression", (Expression<Func<bool>>)(() => SelectAll));
            builder.CloseComponent();
        }

        private void RenderSelectCheckBox(RenderTreeBuilder builder, SelectablePerson person)
        {
            builder.OpenComponent<RadzenCheckBox<bool>>(0);
            builder.AddAttribute(1, "Change", EventCallback.Factory.Create<bool>(this, args => OnSelect(args, "One")));
            builder.AddAttribute(2, "Value", person.Selected);
            // Writes the row's choice directly onto the person, before OnSelect sends the
            // notification.
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, newValue => person.Selected = newValue));
            builder.AddAttribute(4, "ValueExpression", (Expression<Func<bool>>)(() => person.Selected));
            builder.CloseComponent();
        }

        private void RenderRoleDropDown(RenderTreeBuilder builder, SelectablePerson person)
        {
            // int? lets a person with no role show an empty selection; values are MemberRole Ids
            // shown by their Description.
            builder.OpenComponent<RadzenDropDown<int?>>(0);
            builder.AddAttribute(1, "Data", AllMemberRoles);
            builder.AddAttribute(2, "TextProperty", "Description");
            builder.AddAttribute(3, "ValueProperty", "Id");
            builder.AddAttribute(4, "Change", EventCallback.Factory.Create<object>(this, args => OnRoleChange(args, person)));
            builder.AddAttribute(5, "Style", "width:100%");
            builder.AddAttribute(6, "Value", person.MemberRoleId);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, newValue => person.MemberRoleId = newValue));
            builder.AddAttribute(8, "ValueExpression", (Expression<Func<int?>>)(() => person.MemberRoleId));
            builder.CloseComponent();
        }
    }
}
