/*
 * Renders a Radzen data grid of measures in which each row has a checkbox bound to that row's
 * Selected flag, and a header checkbox sets every row at once. The other columns show the measure
 * number with its text, the testee description and the testee address. Checkbox changes write
 * straight into the MeasureDTO objects the parent passed in and then raise OnChange, so the parent
 * reads the selection from its own list. The rendered grid is captured by reference so that
 * OnSelectAll can reload it after changing every row.
 */
using System.Linq.Expressions;
using JALREVIO.Shared.DTOs;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.Effectiveness;

[Authorize]
public class SelectableMeasuresList : ComponentBase
{
    /// <summary>
    /// Replaced by the rendered grid through the reference capture in BuildRenderTree; until then
    /// it holds a separate instance that is not on the page.
    /// </summary>
    RadzenDataGrid<MeasureDTO> grid = new RadzenDataGrid<MeasureDTO>();

    [Parameter]
    public List<MeasureDTO> SelectableItems { get; set; } = new List<MeasureDTO>();

    [Parameter]
    public string Heading { get; set; } = "Beschreibung";

    [Parameter]
    public string EmptyText { get; set; } = "Keine Daten gefunden";

    [Parameter]
    public EventCallback OnChange { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Tracks only the header checkbox. It is not recomputed from the row flags, so ticking rows
    /// one by one never changes it.
    /// </summary>
    private bool SelectAll = false;

    [Parameter(CaptureUnmatchedValues = true)]
    public IDictionary<string, object> AdditionalAttributes { get; set; } = default!;

    /// <summary>
    /// The value is ignored because the cell's ValueChanged callback writes the row's flag; this
    /// method only notifies the parent.
    /// </summary>
    void OnSelectOne(bool value)
    {
        OnChange.InvokeAsync();
    }

    // Wird aufgerufen, wenn das Kopf-Checkbox sich verändert
    async Task OnSelectAll(bool value)
    {
        // Setzt alle Items auf den Wert
        foreach (var item in SelectableItems)
        {
            // Mutates the parent's objects, since SelectableItems is the same list the parent
            // supplied.
            item.Selected = value;
        }

        // Triggert das Neuladen der DataGrid (falls nötig)
        await grid.Reload();
        // Raised after the loop and the reload, so the parent sees every flag already updated.
        await OnChange.InvokeAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers must stay fixed per code position for Blazor's diffing; gaps in the
        // numbering are harmless.
        builder.OpenComponent<RadzenDataGrid<MeasureDTO>>(0);
        builder.AddComponentParameter(1, "Style", "height: 95%");
        builder.AddComponentParameter(2, "Responsive", false);
        // The grid displays this same list object, so row checkboxes change the caller's data in
        // place.
        builder.AddComponentParameter(3, "Data", (IEnumerable<MeasureDTO>)SelectableItems);
        builder.AddComponentParameter(4, "EmptyText", "keine Maßnahmen zugeordnet");
        builder.AddAttribute(5, "Columns", (RenderFragment)(columns =>
        {
            // Auswahlspalte
            columns.OpenComponent<RadzenDataGridColumn<MeasureDTO>>(6);
            columns.AddComponentParameter(7, "Property", "Selected");
            columns.AddComponentParameter(8, "Width", "40px");
            columns.AddAttribute(9, "HeaderTemplate", (RenderFragment)(header =>
            {
                header.OpenComponent<RadzenCheckBox<bool>>(10);
                // Every row is set to the header's new value; for example, ticking it with three
                // rows sets all three to true.
                header.AddComponentParameter(11, "Change", EventCallback.Factory.Create<bool>(this, args => OnSelectAll(args)));
                header.AddComponentParameter(12, "Disabled", Disabled);
                header.AddComponentParameter(13, "Value", SelectAll);
                header.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { SelectAll = value; }));
                // Value, ValueChanged and ValueExpression together form the usual two-way binding
                // triple for the checkbox.
                header.AddComponentParameter(15, "ValueExpression", (Expression<Func<bool>>)(() => SelectAll));
                header.CloseComponent();
            }));
            columns.AddAttribute(16, "Template", (RenderFragment<MeasureDTO>)(data => cell =>
            {
                cell.OpenComponent<RadzenCheckBox<bool>>(17);
                cell.AddComponentParameter(18, "Change", EventCallback.Factory.Create<bool>(this, args => { OnSelectOne(args); }));
                cell.AddComponentParameter(19, "Disabled", Disabled);
                cell.AddComponentParameter(20, "Value", data.Selected);
                // The lambda captures this row's item, so each checkbox writes only its own
                // measure.
                cell.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { data.Selected = value; }));
                cell.AddComponentParameter(22, "ValueExpression", (Expression<Func<bool>>)(() => data.Selected));
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            // Maßnahme
            columns.OpenComponent<RadzenDataGridColumn<MeasureDTO>>(24);
            columns.AddComponentParameter(25, "Property", "Measurement");
            columns.AddComponentParameter(26, "Title", "Maßnahme");
            columns.AddAttribute(27, "Template", (RenderFragment<MeasureDTO>)(measure => cell =>
            {
                cell.OpenElement(28, "div");
                cell.AddAttribute(29, "class", "fw-bold");
                cell.AddMarkupContent(30, "Maßnahmen-Nr. ");
                cell.OpenComponent<AuthorizeView>(31);
                // Joined to "MeasuresRead,MeasuresWrite"; AuthorizeView grants access if the user
                // holds either role.
                cell.AddComponentParameter(32, "Roles", string.Join(',', new[] { "MeasuresRead", "MeasuresWrite" }));
                cell.AddAttribute(33, "Authorized", (RenderFragment<AuthenticationState>)(context => link =>
                {
                    link.OpenElement(34, "a");
                    // Users with one of those roles get a link to the edit page for this measure's
                    // Id.
                    link.AddAttribute(35, "href", "measures/edit/" + measure.Id.ToString());
                    link.AddContent(36, measure.No);
                    link.CloseElement();
                }));
                cell.AddAttribute(37, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => text =>
                {
                    // Users without those roles see the number as plain text.
                    text.AddContent(38, measure.No);
                }));
                cell.CloseComponent();
                cell.CloseElement();
                cell.OpenElement(40, "div");
                // pre-wrap keeps the line breaks inside the measure text.
                cell.AddAttribute(41, "style", "white-space: pre-wrap");
                cell.AddContent(42, measure.Measurement);
                cell.CloseElement();
            }));
            columns.CloseComponent();

            // Objekt
            columns.OpenComponent<RadzenDataGridColumn<MeasureDTO>>(44);
            columns.AddComponentParameter(45, "Property", "TesteeDescription");
            columns.AddComponentParameter(46, "Title", "Objekt");
            columns.AddComponentParameter(47, "Width", "12rem");
            columns.CloseComponent();

            // Adresse
            columns.OpenComponent<RadzenDataGridColumn<MeasureDTO>>(49);
            columns.AddComponentParameter(50, "Property", "TesteeAddress");
            columns.AddComponentParameter(51, "Title", "Adresse");
            columns.AddComponentParameter(52, "Width", "12rem");
            columns.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(53, value => grid = (RadzenDataGrid<MeasureDTO>)value);
        builder.CloseComponent();
    }
}
