/*
 * Shows a list of Selectable items in a Radzen data grid with a checkbox column and a description
 * column, where the header checkbox selects or clears every item at once. Row checkboxes write
 * Selected straight onto their item, and both kinds of change report FieldName to the cascaded
 * EditContext through OnSelect. A reference to the rendered grid is captured so that a select-all
 * can reload it and redraw the row checkboxes.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using JALREVIO.Client.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.Checklists
{
    [Authorize]
    public class SelectableItemList<TItem> : ComponentBase
    {
        [CascadingParameter] EditContext FormEditContext { get; set; }
        [Parameter] public List<Selectable<TItem>> SelectableItems { get; set; } = new List<Selectable<TItem>>();
        [Parameter] public string FieldName { get; set; }
        [Parameter] public string Heading { get; set; } = "Beschreibung";
        [Parameter] public string EmptyText { get; set; } = "Keine Daten gefunden";
        [Parameter] public bool Disabled { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IDictionary<string,object> AdditionalAttributes { get; set; }

        /// <summary>
        /// Holds a placeholder until the reference capture during rendering replaces it with the
        /// grid actually shown; OnSelect reloads through it.
        /// </summary>
        private RadzenDataGrid<Selectable<TItem>> grid = new RadzenDataGrid<Selectable<TItem>>();
        /// <summary>
        /// Header checkbox state, bound two-way and changed only by the header checkbox, not
        /// derived from the items.
        /// </summary>
        private bool SelectAll = false;

        /// <summary>
        /// For "All" it sets Selected on every item to the header value and reloads the grid so the
        /// row checkboxes show it; any other selectType only notifies. Both branches call
        /// Field(FieldName) without a check, so FieldName must be set and a form must cascade an
        /// EditContext.
        /// </summary>
        private async Task OnSelect(bool value, string selectType)
        {
            if (selectType == "All")
            {
                foreach (var item in SelectableItems)
                {
                    item.Selected = value;
                }
                FormEditContext.NotifyFieldChanged(FormEditContext.Field(FieldName));
                await grid.Reload();
            }
            else
                FormEditContext.NotifyFieldChanged(FormEditContext.Field(FieldName));
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenDataGrid<Selectable<TItem>>>(0);
            builder.AddComponentParameter(1, "Style", "height: 95%");
            builder.AddComponentParameter(2, "Responsive", false);
            builder.AddComponentParameter(3, "Data", (IEnumerable<Selectable<TItem>>)SelectableItems);
            // Captured extra attributes go onto the grid; since later attributes win, they can
            // override Style, Responsive and Data but not EmptyText or Columns.
            builder.AddMultipleAttributes(4, AdditionalAttributes);
            builder.AddComponentParameter(5, "EmptyText", EmptyText);
            builder.AddComponentParameter(6, "Columns", (RenderFragment)BuildColumns);
            // Runs after rendering, so grid refers to the rendered instance that OnSelect reloads.
            builder.AddComponentReferenceCapture(7, reference => grid = (RadzenDataGrid<Selectable<TItem>>)reference);
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenDataGridColumn<Selectable<TItem>>>(0);
            builder.AddComponentParameter(1, "Property", "Selected");
            builder.AddComponentParameter(2, "Width", "40px");
            // The header shows a checkbox instead of a title.
            builder.AddComponentParameter(3, "HeaderTemplate", (RenderFragment)BuildHeaderCheckBox);
            builder.AddComponentParameter(4, "Template", (RenderFragment<Selectable<TItem>>)(data => rowBuilder => BuildRowCheckBox(rowBuilder, data)));
            builder.CloseComponent();

            builder.AddMarkupContent(5, "\r\n        ");

            builder.OpenComponent<RadzenDataGridColumn<Selectable<TItem>>>(6);
            builder.AddComponentParameter(7, "Property", "Description");
            builder.AddComponentParameter(8, "Title", Heading);
            builder.CloseComponent();
        }

        private void BuildHeaderCheckBox(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenCheckBox<bool>>(0);
            // Passes the clicked value with "All", which makes OnSelect apply it to every item.
            builder.AddComponentParameter(1, "Change", EventCallback.Factory.Create<bool>(this, args => OnSelect(args, "All")));
            builder.AddComponentParameter(2, "Disabled", Disabled);
            builder.AddComponentParameter(3, "Value", SelectAll);
            // Value, ValueChanged and ValueExpression together form the two-way binding the
            // checkbox uses to track SelectAll.
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SelectAll = value));
            builder.AddComponentParameter(5, "ValueExpression", (Expression<Func<bool>>)(() => SelectAll));
            builder.CloseComponent();
        }

        private void BuildRowCheckBox(RenderTreeBuilder builder, Selectable<TItem> data)
        {
            builder.OpenComponent<RadzenCheckBox<bool>>(0);
            builder.AddComponentParameter(1, "Change", EventCallback.Factory.Create<bool>(this, args => OnSelect(args, "One")));
            builder.AddComponentParameter(2, "Disabled", Disabled);
            builder.AddComponentParameter(3, "Value", data.Selected);
            // Writes the new state onto this row's item, so the list passed in holds the
            // selection.
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => data.Selected = value));
            builder.AddComponentParameter(5, "ValueExpression", (Expression<Func<bool>>)(() => data.Selected));
            builder.CloseComponent();
        }
    }
}
