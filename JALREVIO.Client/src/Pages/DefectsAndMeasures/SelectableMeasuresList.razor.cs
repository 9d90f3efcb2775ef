/*
 * A data grid of defects with a checkbox column that writes directly into each DefectDTO's
 * Selected flag. The header checkbox sets or clears Selected on every item, reloads the grid so
 * the row boxes redraw, and raises OnChange. Each row checkbox updates its own item through
 * ValueChanged and raises OnChange through its Change callback. The other columns show the defect
 * description with checkpoint text and notes, the object, and the address. Disabled locks both
 * kinds of checkbox. The caller's list is passed to the grid as is, so the caller reads selections
 * from the same objects.
 */
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen.Blazor;
using Radzen;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;


namespace JALREVIO.Client.Pages.DefectsAndMeasures
{
    [Authorize]
    public class SelectableDefectList : ComponentBase
    {
        [Parameter] public List<DefectDTO> SelectableItems { get; set; } = new();
        [Parameter] public string Heading { get; set; } = "Beschreibung";
        [Parameter] public string EmptyText { get; set; } = "Keine Daten gefunden";
        [Parameter] public EventCallback OnChange { get; set; } = new();
        [Parameter] public bool Disabled { get; set; }
        /// <summary>
        /// Holds the header checkbox state only. It starts false and changes only through the
        /// header box, not when rows are checked one by one or arrive preselected.
        /// </summary>
        bool SelectAll;

        [Parameter(CaptureUnmatchedValues = true)]
        public IDictionary<string, object>? AdditionalAttributes { get; set; }
        /// <summary>
        /// This placeholder is replaced by the captured component at render time; OnSelectAll calls
        /// Reload on that captured instance.
        /// </summary>
        RadzenDataGrid<DefectDTO> grid = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenDataGrid<DefectDTO>>(0);
            builder.AddComponentParameter(1, "Style", "height: 95%");
            builder.AddComponentParameter(2, "Responsive", false);
            // The parameter list is handed to the grid directly, so Selected values written by the
            // checkboxes land on the caller's objects.
            builder.AddComponentParameter(3, "Data", (IEnumerable<DefectDTO>)SelectableItems);
            builder.AddComponentParameter(4, "ExpandMode", DataGridExpandMode.Multiple);
            builder.AddComponentParameter(5, "EmptyText", "keine Mängel zugeordnet");
            builder.AddAttribute(6, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<RadzenDataGridColumn<DefectDTO>>(7);
                columns.AddComponentParameter(8, "Property", "Selected");
                columns.AddComponentParameter(9, "Width", "40px");
                columns.AddAttribute(10, "HeaderTemplate", (RenderFragment)(header =>
                {
                    header.OpenComponent<RadzenCheckBox<bool>>(11);
                    // Change runs OnSelectAll to update all rows, while ValueChanged keeps
                    // SelectAll in step with the box.
                    header.AddComponentParameter(12, "Change", EventCallback.Factory.Create<bool>(this, OnSelectAll));
                    header.AddComponentParameter(13, "Disabled", Disabled);
                    header.AddComponentParameter(14, "Value", SelectAll);
                    header.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SelectAll = value));
                    header.AddComponentParameter(16, "ValueExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => SelectAll));
                    header.CloseComponent();
                }));
                // Rendered once per row; data is that row's DefectDTO, so each box reads and
                // writes its own item.
                columns.AddAttribute(17, "Template", (RenderFragment<DefectDTO>)(data => cell =>
                {
                    cell.OpenComponent<RadzenCheckBox<bool>>(18);
                    cell.AddComponentParameter(19, "Change", EventCallback.Factory.Create<bool>(this, OnSelectOne));
                    cell.AddComponentParameter(20, "Disabled", Disabled);
                    cell.AddComponentParameter(21, "Value", data.Selected);
                    // Writes the new value onto the row's item; the Change callback above only
                    // notifies the parent.
                    cell.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => data.Selected = value));
                    cell.AddComponentParameter(23, "ValueExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => data.Selected));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<RadzenDataGridColumn<DefectDTO>>(25);
                columns.AddComponentParameter(26, "Property", "DefectDescription");
                columns.AddComponentParameter(27, "Title", "Anforderung");
                columns.AddAttribute(28, "Template", (RenderFragment<DefectDTO>)(defect => cell =>
                {
                    cell.OpenElement(29, "div");
                    cell.AddAttribute(30, "class", "fw-bold");
                    cell.AddAttribute(31, "style", "white-space: normal");
                    cell.AddContent(32, defect.DefectDescription);
                    cell.CloseElement();
                    cell.OpenElement(34, "div");
                    cell.AddAttribute(35, "style", "white-space: normal");
                    cell.AddContent(36, defect.CheckpointText);
                    cell.CloseElement();
                    cell.OpenElement(38, "div");
                    cell.AddAttribute(39, "class", "jalrevio-label");
                    cell.AddAttribute(40, "style", "white-space: normal");
                    // Notes appear only for ordinary checkpoints. If either
                    // CheckpointIsAdditionalDefect or CheckpointIsFreeEvaluation is true, this
                    // line renders empty.
                    cell.AddContent(41, !defect.CheckpointIsAdditionalDefect && !defect.CheckpointIsFreeEvaluation ? defect.CheckpointNotes : "");
                    cell.CloseElement();
                }));
                columns.CloseComponent();

                columns.OpenComponent<RadzenDataGridColumn<DefectDTO>>(43);
                columns.AddComponentParameter(44, "Property", "TesteeDescription");
                columns.AddComponentParameter(45, "Title", "Objekt");
                columns.AddComponentParameter(46, "Width", "12rem");
                columns.CloseComponent();

                columns.OpenComponent<RadzenDataGridColumn<DefectDTO>>(48);
                columns.AddComponentParameter(49, "Property", "TesteeAddress");
                columns.AddComponentParameter(50, "Title", "Adresse");
                columns.AddComponentParameter(51, "Width", "12rem");
                columns.CloseComponent();
            }));
            // Captures the grid instance that OnSelectAll reloads after changing the items.
            builder.AddComponentReferenceCapture(52, component => grid = (RadzenDataGrid<DefectDTO>)component);
            builder.CloseComponent();
        }

        private void OnSelectOne(bool value)
        {
          // Only notifies the parent, since the row's Selected is written by the cell's
          // ValueChanged callback; the returned task is not awaited here.
          OnChange.InvokeAsync();
        }

        async Task OnSelectAll(bool value)
        {
            // With three items and the header checked, all three get Selected = true. The grid is
            // then reloaded so the row boxes show the new values, and OnChange is raised once.
            foreach (var cb in SelectableItems)
                cb.Selected = value;
            await grid.Reload();
            await OnChange.InvokeAsync();
        }
    }

}
