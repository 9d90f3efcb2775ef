/*
 * Shows measures in a paged, sortable and filterable Radzen grid, with the whole markup built by
 * hand through RenderTreeBuilder. The route chooses between list mode and effectiveness mode.
 * OnInitializedAsync fills `items` from the repository, and BuildRenderTree, RenderGrid, the
 * column templates and DetailTemplate all read from that one list. Row and header handlers
 * navigate away, delete, close, download reports or export, then refresh `items` and reload the
 * grid through the `Grid` reference that RenderGrid captures during rendering. `IsLoading` drives
 * the spinner around the grid. The `Selected` flags on the DTOs link the effectiveness checkboxes,
 * the header button's Disabled state and onEffectivenessAction.
 */
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using BlazorPro.Spinkit;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Client.Pages.WO;
using JALREVIO.Client.Shared;
using System.Linq.Expressions;
using System.Reflection.Metadata.Ecma335;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;

namespace JALREVIO.Client.Pages.DefectsAndMeasures
{
    [Authorize, AuthorizeRoles(["MeasuresRead", "MeasuresWrite"])]
    [Route("/measures/")]
    [Route("/measures/{ForEffectiveness:bool}")]

    public partial class MeasuresIndex : BasePageComponent
    {
        [Inject]
        private DialogService dlg { get; set; } = default!;

        [Inject]
        private JalrevioJs js { get; set; } = default!;

        [Inject]
        private IFileRepo fileRepo { get; set; } = default!;

        [Inject]
        private IExcelExportsRepo exp { get; set; } = default!;

        [Inject]
        private IReportsRepo rpt { get; set; } = default!;

        [Inject]
        private NavigationManager nav { get; set; } = default!;

        [Inject]
        private IMeasuresRepo repo { get; set; } = default!;

        /// <summary>
        /// String-keyed store that onEffectivenessAction writes the chosen measures into before it
        /// changes route.
        /// </summary>
        [Inject]
        private LocalRepo local { get; set; } = default!;

        /// <summary>
        /// Starts empty, so the first render before loading finishes shows the grid's empty text.
        /// It is either filled again in place or replaced by a new list from the repository.
        /// </summary>
        private List<MeasureDTO> items = new List<MeasureDTO>();

        [CascadingParameter(Name = "MessageBox")]
        protected IMessageBox MessageBox { get; set; } = default!;

        /// <summary>
        /// Bound from the second route, for example "/measures/true". The plain "/measures/" route
        /// leaves it null until OnInitializedAsync turns null into false.
        /// </summary>
        [Parameter]
        public bool? ForEffectiveness { get; set; } = default!;

        /// <summary>
        /// Loads once per component instance. The mode decides which repository query fills
        /// `items`. The work runs inside ModalTaskWithErrorMessage, with the German load-failure
        /// text as its message.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await ModalTaskWithErrorMessage(async () =>
            {
                // Normalising null to false matters because DetailTemplate tests `ForEffectiveness
                // == false`. In C# a null bool? is not equal to false, so without this line the
                // Edit, Close and Delete row buttons would never render on the plain route.
                ForEffectiveness = ForEffectiveness ?? false;
                if (ForEffectiveness == true)
                {
                    items = await repo.GetForEffectiveness();
                }
                else
                {
                    items = await repo.GetAll();
                }
            }, "Die Maßnahmen konnten nicht geladen werden.");
        }

        /// <summary>
        /// Navigates to the relative "defects" route. NavigationManager resolves it against the
        /// app's base URI. Only navigation errors are caught, and they are reported through the
        /// cascaded MessageBox.
        /// </summary>
        async Task onInsertAction()
        {
            try
            {
                nav.NavigateTo("defects");
            }
            catch (Exception)
            {
                await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.");
            }
        }

        /// <summary>
        /// Collects every DTO whose Selected flag is true and stores the list under the key
        /// "MeasuresToEffectiveness" before it navigates. The header button is disabled while
        /// nothing is selected, so this normally receives at least one measure.
        /// </summary>
        async Task onEffectivenessAction()
        {
            try
            {
                List <MeasureDTO> p = items.Where(x => x.Selected == true).ToList();
                // The key string is the only link to the consumer of this list. Changing it on one
                // side alone breaks the hand-over.
                local["MeasuresToEffectiveness"] = p;
                nav.NavigateTo("effectiveness/create");
            }
            catch (Exception)
            {
                await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.");
            }
        }

        /// <summary>
        /// Both the authorised "Ändern"/"Anzeigen" button and the unauthorised "Anzeigen" button
        /// use this same edit route with the measure Id, for example "measures/edit/42".
        /// </summary>
        async Task onEditRow(MeasureDTO item)
        {
            try
            {
                nav.NavigateTo($"measures/edit/{item.Id}");
            }
            catch (Exception)
            {
                await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.");
            }
        }

        /// <summary>
        /// Only Initial and Responsible measures count as editable. Every other state is treated as
        /// read-only in the row buttons.
        /// </summary>
        static bool isEditable(MeasureDTO item)
        {
            return item.State == MeasureState.Initial || item.State == MeasureState.Responsible;
        }

        /// <summary>
        /// Asks for confirmation, then deletes on the server before it touches the local list. If
        /// Delete throws, the row stays in `items`, and the catch block shows an error and clears
        /// the loading flag.
        /// </summary>
        async Task onDeleteRow(MeasureDTO item)
        {
            try
            {
                var m = await MessageBox.Confirm($"Wollen Sie die Maßnahme \"{item.No}\" wirklich löschen?",
                    "Löschen bestätigen", new ConfirmOptions()
                    { OkButtonText = "Ja", CancelButtonText = "Nein" });
                // Confirm yields a bool?. Comparing with true treats both "Nein" and a dismissed
                // dialog (null) as cancel.
                if (m == true)
                {
                    IsLoading = true;
                    await repo.Delete(item.Id);
                    // Removes the entry from the local list instead of fetching again, and
                    // Grid.Reload then redraws from that list. Grid is only set once RenderGrid
                    // has rendered, which has happened by the time a row button can be clicked.
                    items.Remove(item);
                    await Grid.Reload();
                    IsLoading = false;
                }
            }
            catch (Exception)
            {
                // Resets IsLoading here as well, because an exception from Delete or Reload skips
                // the reset inside the try block.
                await MessageBox.Show("Die Maßnahme konnte nicht gelöscht werden.");
                IsLoading = false;
            }
        }

		/// <summary>
		/// Opens CloseDialog with a fresh MeasureCloseDTO as its "Dto" parameter. The same instance
		/// is then passed to repo.Close, so any values set on it through that parameter reach the
		/// server.
		/// </summary>
		async Task onCloseRow(MeasureDTO item)
		{
			MeasureCloseDTO dto = new MeasureCloseDTO();
			// The overlay click and Esc are turned off, so the dialog closes only through its own
			// controls or the close icon. Its result decides whether the close is sent.
			var box = await dlg.OpenAsync<CloseDialog>(
				"Maßnahme abschließen",
				new Dictionary<string, object>() { { "Dto", dto } },
				new DialogOptions()
                { 
                    Width = "600px", 
                    Height="300px", 
                    Resizable = true, 
                    Draggable=true,
                    ShowClose=true,
                    CloseDialogOnOverlayClick=false,
                    CloseDialogOnEsc=false
                });
			// OpenAsync returns a dynamic result. Only an explicit true continues, so a cancel,
			// false or null result sends nothing.
			if (box == true)
			{
				await ModalTaskWithErrorMessage(async () =>
				{
					IsLoading = true;
					await repo.Close(item.Id, dto);

                    // The list is fetched again and the grid reloaded only after a two-second pause following the close call.
                    await Task.Delay(2000);
                    // Always reloads with GetAll and never with GetForEffectiveness. This fits
                    // because the Close button is only rendered when ForEffectiveness is false.
                    items = await repo.GetAll();

                    IsLoading = false;
					await Grid.Reload();
				}, "Der Abschluss konnte nicht durchgeführt werden.");
			}
		}

        /// <summary>
        /// Builds a report URL for a list-wide report named by the split-button item. The -1 takes
        /// the place of the measure Id that onReportRow passes, and the browser is then told to
        /// download from that URL.
        /// </summary>
        async Task onReport(string reportName)
        {
            await ModalTaskWithErrorMessage(async () =>
            {
                string u = rpt.GetReportUrl(reportName, -1, "");
                await js.TriggerFileDownloadAsync("", u);
            }, "Der Bericht konnte nicht erstellt werden.");
        }

        /// <summary>
        /// Row-level counterpart of onReport. DetailTemplate always calls it with "MeasureReport"
        /// and the row's measure.
        /// </summary>
        async Task onReportRow(MeasureDTO measureDTO, string reportName)
        {
            await ModalTaskWithErrorMessage(async () =>
            {
                string u = rpt.GetReportUrl(reportName, measureDTO.Id, "");
                await js.TriggerFileDownloadAsync("", u);
            }, "Der Bericht konnte nicht erstellt werden.");
        }

        /// <summary>
        /// The export task is started and then awaited before the information box appears. SaveAs
        /// runs only after the MessageBox.Show task completes, so the file is written after the
        /// user has seen the message.
        /// </summary>
        async Task onExcelExport()
        {
            await ModalTaskWithErrorMessage(async () =>
            {
				var u = exp.GetExcelExport("MeasuresExport");
				FileWrapper file = await u;
				await MessageBox.Show("Der Export ist vorbereitet und wird im Downloadordner abgelegt.", "Information");
				await file.SaveAs(js);
			}, "Der Export konnte nicht erstellt werden.");
        }

        async Task onViewAttachment(FileEntry fileEntry)
        {
            await ModalTaskWithErrorMessage(async () =>
            {
                await MessageBox.ShowImage(fileEntry);
            }, "Der Anhang konnte nicht angezeigt werden.");
        }

		/// <summary>
		/// Download URL and file name are worked out separately. The name comes from the last
		/// segment of StorageLocation, so "a/b/report.pdf" gives "report.pdf".
		/// </summary>
		async Task onDownloadAttachment(FileEntry fileEntry)
		{
            try
            {
                string u = this.fileRepo.GetDownloadUrl(fileEntry);
                string f = Path.GetFileName(fileEntry.StorageLocation);
                await js.TriggerFileDownloadAsync(f, u);
            }
            catch (Exception)
            {
                await MessageBox.Show("Der Anhang konnte nicht heruntergeladen werden.");
            }
        }

        /// <summary>
        /// Builds the page without Razor markup. Sequence numbers are fixed per call site so the
        /// diff can match frames across renders, and child fragments such as ChildContent start
        /// their own numbering at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container d-sm-flex flex-column");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row jalrevio-title");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-sm-flex flex-sm-grow-1");
            builder.OpenComponent<RadzenButton>(6);
            builder.AddComponentParameter(7, "Icon", "arrow_back");
            builder.AddComponentParameter(8, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnBack));
            builder.CloseComponent();
            builder.AddMarkupContent(9, "<h3 class=\"mb-0 ms-2\">Maßnahmen</h3>");
            builder.CloseElement();
            // The two branches use separate sequence ranges, 10–15 and 16–24. This lets Blazor
            // tell the effectiveness button apart from the report and new-measure buttons when the
            // mode differs.
            if (ForEffectiveness == true)
            {
                builder.OpenComponent<RadzenButton>(10);
                builder.AddComponentParameter(11, "Icon", "add_circle_outline");
                builder.AddComponentParameter(12, "Style", "margin-left: 10px");
                builder.AddComponentParameter(13, "Text", "Wirksamkeitskontrolle");
                // Disabled while no DTO is selected. On an empty list All returns true, so the
                // button is disabled as well.
                builder.AddComponentParameter(14, "Disabled", items.All(x => !x.Selected));
                builder.AddComponentParameter(15, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onEffectivenessAction));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<RadzenSplitButton>(16);
                builder.AddComponentParameter(17, "Text", "Auswertungen");
                builder.AddComponentParameter(18, "AlwaysOpenPopup", true);
                builder.AddComponentParameter(19, "ButtonStyle", ButtonStyle.Secondary);
                // The Value of the clicked item chooses the action. "Excel" starts the export, and
                // every other Value ("OpenMeasureList", "FinishedMeasureList") is passed as the
                // report name to onReport.
                builder.AddComponentParameter(20, "Click", EventCallback.Factory.Create<RadzenSplitButtonItem>(this,
                    item => item.Value == "Excel" ? onExcelExport() : onReport(item.Value)));
                builder.AddComponentParameter(21, "ChildContent", (RenderFragment)(b =>
                {
                    b.OpenComponent<RadzenSplitButtonItem>(0);
                    b.AddComponentParameter(1, "Text", "Offene Maßnahmen");
                    b.AddComponentParameter(2, "Value", "OpenMeasureList");
                    b.CloseComponent();
                    b.OpenComponent<RadzenSplitButtonItem>(3);
                    b.AddComponentParameter(4, "Text", "erledigte Maßnahmen");
                    b.AddComponentParameter(5, "Value", "FinishedMeasureList");
                    b.CloseComponent();
                    b.OpenComponent<RadzenSplitButtonItem>(6);
                    b.AddComponentParameter(7, "Text", "Excel-Export");
                    b.AddComponentParameter(8, "Value", "Excel");
                    b.CloseComponent();
                }));
                builder.CloseComponent();

                // The "Neue Maßnahme" button renders only for users in the MeasuresWrite role. The
                // report menu above is shown to everyone who can open the page.
                builder.OpenComponent<AuthorizeView>(22);
                builder.AddComponentParameter(23, "Roles", "MeasuresWrite");
                builder.AddComponentParameter(24, "ChildContent", (RenderFragment<AuthenticationState>)(context => b =>
                {
                    b.OpenComponent<RadzenButton>(0);
                    b.AddComponentParameter(1, "Icon", "add_circle_outline");
                    b.AddComponentParameter(2, "Style", "margin-left: 10px");
                    b.AddComponentParameter(3, "Text", "Neue Maßnahme");
                    b.AddComponentParameter(4, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onInsertAction));
                    b.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "row jalrevio-content");
            // The grid is passed as ContentTemplate. While IsLoading is true the spinner takes its
            // place, and each render reads the current IsLoading value.
            builder.OpenComponent<SpinLoader>(27);
            builder.AddComponentParameter(28, "Center", true);
            builder.AddComponentParameter(29, "IsLoading", IsLoading);
            builder.AddComponentParameter(30, "ContentTemplate", (RenderFragment)RenderGrid);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Binds the grid to the current `items` reference. When onCloseRow assigns a new list, the
        /// next render passes the new list through this parameter.
        /// </summary>
        void RenderGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenDataGrid<MeasureDTO>>(0);
            builder.AddComponentParameter(1, "Data", items);
            builder.AddComponentParameter(2, "AllowPaging", true);
            builder.AddComponentParameter(3, "PageSize", 30);
            // Single expand mode lets only one row's detail panel, rendered by DetailTemplate, be
            // open at a time.
            builder.AddComponentParameter(4, "ExpandMode", DataGridExpandMode.Single);
            builder.AddComponentParameter(5, "AllowSorting", true);
            builder.AddComponentParameter(6, "AllowFiltering", true);
            builder.AddComponentParameter(7, "FilterMode", FilterMode.SimpleWithMenu);
            builder.AddComponentParameter(8, "Responsive", false);
            builder.AddComponentParameter(9, "Style", "height: 95%; width: 100%");
            builder.AddComponentParameter(10, "EmptyText", "Keine Daten vorhanden");
            builder.AddComponentParameter(11, "FilterText", "Suchen...");
            builder.AddComponentParameter(12, "StartsWithText", "beginnt mit");
            builder.AddComponentParameter(13, "EndsWithText", "endet auf");
            builder.AddComponentParameter(14, "ContainsText", "enthält");
            builder.AddComponentParameter(15, "EqualsText", "ist gleich");
            builder.AddComponentParameter(16, "NotEqualsText", "ist ungleich");
            builder.AddComponentParameter(17, "GreaterThanText", "ist größer");
            builder.AddComponentParameter(18, "GreaterThanOrEqualsText", "ist größer oder gleich");
            builder.AddComponentParameter(19, "LessThanText", "ist kleiner");
            builder.AddComponentParameter(20, "LessThanOrEqualsText", "ist kleiner oder gleich");
            builder.AddComponentParameter(21, "AndOperatorText", "und");
            builder.AddComponentParameter(22, "OrOperatorText", "oder");
            builder.AddComponentParameter(23, "ClearFilterText", "Zurücksetzen");
            builder.AddComponentParameter(24, "ApplyFilterText", "Anwenden");
            builder.AddComponentParameter(25, "Template", (RenderFragment<MeasureDTO>)DetailTemplate);
            builder.AddComponentParameter(26, "Columns", (RenderFragment)RenderColumns);
            // Captures the grid instance into Grid. onDeleteRow and onCloseRow depend on it being
            // set for their Reload calls.
            builder.AddComponentReferenceCapture(27, r => Grid = (RadzenDataGrid<MeasureDTO>)r);
            builder.CloseComponent();
        }

        /// <summary>
        /// Detail panel for one expanded row. The left ten columns hold the accordion of measure
        /// data, and the right two hold the action buttons and the per-measure report menu.
        /// </summary>
        RenderFragment DetailTemplate(MeasureDTO measure) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container jalrevio-details");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-sm-10");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row");
            builder.OpenComponent<RadzenAccordion>(8);
            builder.AddComponentParameter(9, "Items", (RenderFragment)(accordion => RenderAccordionItems(accordion, measure)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-sm-2 pe-0 d-grid gap-2 align-content-start");
            // Row actions exist only in list mode. In effectiveness mode the panel shows data and
            // the report menu alone.
            if (ForEffectiveness == false)
            {
                builder.OpenComponent<AuthorizeView>(12);
                builder.AddComponentParameter(13, "Roles", "MeasuresWrite");
                builder.AddComponentParameter(14, "Authorized", (RenderFragment<AuthenticationState>)(context => buttons =>
                {
                    // For writers, the first button's label follows isEditable, and Close and
                    // Delete are disabled for non-editable states. Readers only get "Anzeigen" on
                    // the same edit route.
                    AddRowButton(buttons, 0, isEditable(measure) ? "Ändern" : "Anzeigen", () => onEditRow(measure));
                    AddRowButton(buttons, 1, "Abschließen", () => onCloseRow(measure), !isEditable(measure));
                    AddRowButton(buttons, 2, "Löschen", () => onDeleteRow(measure), !isEditable(measure));
                }));
                builder.AddComponentParameter(15, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => buttons =>
                {
                    AddRowButton(buttons, 0, "Anzeigen", () => onEditRow(measure));
                }));
                builder.CloseComponent();
            }
            // Clicking anywhere on this split button requests the "MeasureReport" report for the
            // row's measure. The click handler ignores the item, and the single item has no Value.
            builder.OpenComponent<RadzenSplitButton>(16);
            builder.AddComponentParameter(17, "Text", "Auswertungen");
            builder.AddComponentParameter(18, "AlwaysOpenPopup", true);
            builder.AddComponentParameter(19, "ButtonStyle", ButtonStyle.Base);
            builder.AddComponentParameter(20, "Shade", Shade.Light);
            builder.AddComponentParameter(21, "Size", ButtonSize.Small);
            builder.AddComponentParameter(22, "Click", EventCallback.Factory.Create<RadzenSplitButtonItem>(this,
                _ => onReportRow(measure, "MeasureReport")));
            builder.AddComponentParameter(23, "ChildContent", (RenderFragment)(report =>
            {
                report.OpenComponent<RadzenSplitButtonItem>(0);
                report.AddComponentParameter(1, "Text", "Maßnahmenblatt");
                report.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Adds the accordion sections for one measure in a fixed order. Sections for defects, the
        /// triggering effectiveness check and attachments appear only when their data is present.
        /// </summary>
        void RenderAccordionItems(RenderTreeBuilder builder, MeasureDTO measure)
        {
            builder.OpenComponent<RadzenAccordionItem>(0);
            builder.AddComponentParameter(1, "Text", "Allgemein");
            // The expanded state of "Allgemein" is read and written per measure through
            // IsDetailExpanded and SetDetailExpanded, so it does not live on the accordion item.
            builder.AddComponentParameter(2, "Selected", IsDetailExpanded(measure));
            builder.AddComponentParameter(3, "SelectedChanged", EventCallback.Factory.Create<bool>(this, v => SetDetailExpanded(measure, v)));
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(b =>
            {
                AddDetailRow(b, 0, "row mb-1", "Maßnahmen-Nr.", measure.No);
                AddDetailRow(b, 1, "row mb-1", "Status", measure.State);
                AddDetailRow(b, 2, "row mb-1", "Auftraggebend", measure.ResponsibleDescription);
                AddDetailRow(b, 3, "row mb-1", "Ausführend", measure.ExecutorDescription);
                AddDetailRow(b, 4, "row mb-1", "Plantermin", measure.TargetDate?.ToShortDateString());
                AddDetailRow(b, 5, "row mb-1", "Bemerkung", measure.Remark);
            }));
            builder.CloseComponent();

            // "Mängel" and "Auslösende Wirksamkeitskontrolle" test the same field with opposite
            // conditions, so exactly one of the two sections appears. They use distinct sequence
            // numbers, 5–7 and 11–13.
            if (string.IsNullOrEmpty(measure?.CreatingEffectivenessNo))
            {
                builder.OpenComponent<RadzenAccordionItem>(5);
                builder.AddComponentParameter(6, "Text", "Mängel");
                builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(b => RenderDefects(b, measure!)));
                builder.CloseComponent();
            }

            builder.OpenComponent<RadzenAccordionItem>(8);
            builder.AddComponentParameter(9, "Text", "Maßnahme");
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(b =>
            {
                AddDetailRow(b, 0, "row", "Objekt", measure!.TesteeDescription);
                AddDetailRow(b, 1, "row", "Teilbegehung", measure.SubdivisionDescription);
                AddDetailRow(b, 2, "row", "Adresse", measure.TesteeAddress);
                AddDetailRow(b, 3, "row", "Bescheibung", measure.Measurement, "pre");
            }));
            builder.CloseComponent();

            if (!string.IsNullOrEmpty(measure?.CreatingEffectivenessNo))
            {
                builder.OpenComponent<RadzenAccordionItem>(11);
                builder.AddComponentParameter(12, "Text", "Auslösende Wirksamkeitskontrolle");
                builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(b =>
                {
                    b.OpenElement(0, "div");
                    b.AddAttribute(1, "class", "row");
                    b.OpenElement(2, "div");
                    b.AddAttribute(3, "class", "col-sm-3 jalrevio-label");
                    b.AddContent(4, "Wirksamkeitskontrolle");
                    b.CloseElement();
                    b.OpenElement(5, "div");
                    b.AddAttribute(6, "class", "col-sm-9");
                    b.OpenComponent<AuthorizeView>(7);
                    // The comma-separated Roles value authorises a user who is in either role.
                    // Those users get a link to the effectiveness check, and everyone else sees
                    // its number as plain text.
                    b.AddComponentParameter(8, "Roles", "EffectivenessRead,EffectivenessWrite");
                    b.AddComponentParameter(9, "Authorized", (RenderFragment<AuthenticationState>)(context => link =>
                    {
                        link.OpenElement(0, "a");
                        link.AddAttribute(1, "href", $"effectiveness/edit/{measure.CreatingEffectivenessId}");
                        link.AddContent(2, measure.CreatingEffectivenessNo);
                        link.CloseElement();
                    }));
                    b.AddComponentParameter(10, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => text =>
                    {
                        text.AddContent(0, measure.CreatingEffectivenessNo);
                    }));
                    b.CloseComponent();
                    b.CloseElement();
                    b.CloseElement();
                    AddDetailRow(b, 11, "row", "Verantwortlich", measure.CreatingEffectivenessResponsibleDescription);
                    AddDetailRow(b, 12, "row", "Beanstandung", measure.CreatingEffectivenessReason, "pre");
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<RadzenAccordionItem>(14);
            builder.AddComponentParameter(15, "Text", "Erledigung");
            builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(b =>
            {
                AddDetailRow(b, 0, "row", "Datum", measure!.FinishedDate?.ToShortDateString());
                AddDetailRow(b, 1, "row", "Ist-Ausführend", measure.FinishedExecutorDescription);
                AddDetailRow(b, 2, "row", "Ist-Auftraggebend", measure.FinishedResponsibleDescription);
                AddDetailRow(b, 3, "row", "Details zur Umsetzung", measure.FinishedRemark, "pre");
            }));
            builder.CloseComponent();

            // The attachments section is left out when the measure has no file entries. Otherwise
            // the join entries are mapped to their FileEntry objects for AttachmentsIndexList.
            if (measure!.MeasuresFileEntries.Count > 0)
            {
                builder.OpenComponent<RadzenAccordionItem>(17);
                builder.AddComponentParameter(18, "Text", "Dateianhänge");
                builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(b =>
                {
                    b.OpenComponent<AttachmentsIndexList>(0);
                    b.AddComponentParameter(1, "Attachments", measure.MeasuresFileEntries.Select(x => x.FileEntry).ToList());
                    b.AddComponentParameter(2, "OnViewAttachment", EventCallback.Factory.Create<FileEntry>(this, onViewAttachment));
                    b.AddComponentParameter(3, "OnDownloadAttachment", EventCallback.Factory.Create<FileEntry>(this, onDownloadAttachment));
                    b.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Writes two rows per defect: the number with the checkpoint description, then the
        /// checkpoint notes in italics beneath a blank first column. A measure with no defects gets
        /// a single "Keine Mängel zugeordnet" row instead.
        /// </summary>
        static void RenderDefects(RenderTreeBuilder builder, MeasureDTO measure)
        {
            if (measure.DefectDTOs.Count > 0)
            {
                foreach (DefectDTO defect in measure.DefectDTOs)
                {
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "class", "row");
                    builder.OpenElement(2, "div");
                    builder.AddAttribute(3, "class", "col-sm-2");
                    builder.AddContent(4, defect.No);
                    builder.CloseElement();
                    builder.OpenElement(5, "div");
                    builder.AddAttribute(6, "class", "col-sm-10");
                    builder.AddContent(7, defect.CheckpointDescription);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(8, "div");
                    builder.AddAttribute(9, "class", "row");
                    builder.AddMarkupContent(10, "<div class=\"col-sm-2\">&nbsp;</div>");
                    builder.OpenElement(11, "div");
                    builder.AddAttribute(12, "class", "col-sm-10 fst-italic");
                    builder.AddContent(13, "Feststellung aus GBU: ");
                    builder.AddContent(14, defect.CheckpointNotes);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            else
            {
                builder.AddMarkupContent(15, "<div class=\"row\"><div class=\"col-sm-12\">Keine Mängel zugeordnet</div></div>");
            }
        }

        /// <summary>
        /// One label/value row on the Bootstrap grid, where 3 plus 9 columns fill the 12-column
        /// row. Passing "pre" as valueElement keeps the line breaks of multi-line texts such as
        /// remarks.
        /// </summary>
        static void AddDetailRow(RenderTreeBuilder builder, int sequence, string rowClass, string label, object? value, string valueElement = "div")
        {
            // The region lets every call restart at sequence 0 internally. Callers only need a
            // distinct outer sequence, such as 0–5 in the "Allgemein" section.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", rowClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-3 jalrevio-label");
            builder.AddContent(4, label);
            builder.CloseElement();
            builder.OpenElement(5, valueElement);
            builder.AddAttribute(6, "class", "col-sm-9");
            // The value is typed as object so that enums, strings and the null results of the
            // `?.ToShortDateString()` calls can be passed. Null renders as empty content.
            builder.AddContent(7, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Creates a small light button inside its own region. Passing `this` as the event receiver
        /// makes the component render again after the awaited handler completes.
        /// </summary>
        void AddRowButton(RenderTreeBuilder builder, int sequence, string text, Func<Task> onClick, bool disabled = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenButton>(0);
            builder.AddComponentParameter(1, "Text", text);
            builder.AddComponentParameter(2, "ButtonStyle", ButtonStyle.Base);
            builder.AddComponentParameter(3, "Shade", Shade.Light);
            builder.AddComponentParameter(4, "Size", ButtonSize.Small);
            builder.AddComponentParameter(5, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddComponentParameter(6, "Disabled", disabled);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        void RenderColumns(RenderTreeBuilder builder)
        {
            // Property names must match MeasureDTO members, because the grid sorts and filters
            // through them. The Status column therefore sorts by StateDescription while its
            // template shows State.
            AddColumn(builder, 0, "StateDescription", "Status", "8rem", StateTemplate);
            AddColumn(builder, 1, "RiskDescription", "Risiko", "5.5rem");
            AddColumn(builder, 2, "SearchMeasurement", "Maßnahme", null, MeasurementTemplate);
            AddColumn(builder, 3, "TesteeDescription", "Objekt", "10rem");
            AddColumn(builder, 4, "SubdivisionDescription", "Teilbeg.", "8.5rem");
            AddColumn(builder, 5, "ResponsibleDescription", "Auftr.", "8.5rem");
            AddColumn(builder, 6, "ExecutorDescription", "Ausf.", "8.5rem");
            AddColumn(builder, 7, "TargetDate", "Termin", "6rem", TargetDateTemplate);
        }

        /// <summary>
        /// Width and Template are added only when given. The "Maßnahme" column passes no width, and
        /// columns without a template show their Property value directly.
        /// </summary>
        static void AddColumn(RenderTreeBuilder builder, int sequence, string property, string title, string? width, RenderFragment<MeasureDTO>? template = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenDataGridColumn<MeasureDTO>>(0);
            builder.AddComponentParameter(1, "Property", property);
            builder.AddComponentParameter(2, "Title", title);
            if (width != null)
            {
                builder.AddComponentParameter(3, "Width", width);
            }
            if (template != null)
            {
                builder.AddComponentParameter(4, "Template", template);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        RenderFragment StateTemplate(MeasureDTO data) => builder =>
        {
            // The checkbox appears only for Defined (closed) measures in effectiveness mode. It writes
            // `Selected` straight onto the DTO. That is the flag onEffectivenessAction filters on,
            // and the flag the header button's Disabled state reads.
            if (data.State == MeasureState.Defined && ForEffectiveness == true)
            {
                builder.OpenComponent<RadzenCheckBox<bool>>(0);
                builder.AddComponentParameter(1, "Value", data.Selected);
                builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => data.Selected = v));
                builder.AddComponentParameter(3, "ValueExpression", (Expression<Func<bool>>)(() => data.Selected));
                builder.CloseComponent();
            }
            // The state text is rendered in every mode, after the checkbox when one is shown.
            builder.AddContent(4, data.State);
        };

        /// <summary>
        /// Shows the measure number in bold and marks follow-up measures, those with a
        /// CreatingEffectivenessNo, as "Folgemaßnahme". Below that comes the measure text, which
        /// keeps its line breaks and is limited to a height of 4rem.
        /// </summary>
        static RenderFragment MeasurementTemplate(MeasureDTO measure) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "this-measurement-title");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "fw-bold");
            builder.AddContent(4, measure.No);
            builder.CloseElement();
            if (!string.IsNullOrEmpty(measure?.CreatingEffectivenessNo))
            {
                builder.AddMarkupContent(5, "<div class=\"fst-italic\">Folgemaßnahme</div>");
            }
            builder.CloseElement();
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "style", "white-space: pre-wrap; max-height: 4rem;");
            builder.AddContent(8, measure!.Measurement);
            builder.CloseElement();
        };

        /// <summary>
        /// Formats the nullable date with the current culture's short date pattern "d". A missing
        /// date turns into an empty string.
        /// </summary>
        static RenderFragment TargetDateTemplate(MeasureDTO data) => builder =>
        {
            builder.AddContent(0, string.Format("{0:d}", data.TargetDate));
        };
    }
}
