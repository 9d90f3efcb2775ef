/*
 * Shows a page of checklist summaries in a Radzen data grid. The whole markup is built by hand in
 * BuildRenderTree rather than from Razor markup. OnInitializedAsync fills the items list from the
 * checklists repository, and BuildGrid binds that list as grid data. BuildGrid also captures the
 * grid into the inherited Grid reference so that delete and close can reload it later. Expanding a
 * row renders BuildDetails, which holds accordion info panels and action buttons. Those buttons
 * navigate to the work or edit page, delete or close the checklist, or download a report. Buttons
 * that change data are wrapped in AuthorizeView for the ChecklistsWrite role, and the inherited
 * IsLoading flag switches the content between the spinner and the grid.
 */
using BlazorPro.Spinkit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

using JALREVIO.Client.Helpers;
using JALREVIO.Client.Pages.WO;
using JALREVIO.Client.Repository;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Client.Pages.Checklists
{
    /// <summary>
    /// The page requires an authenticated user and is also tagged with AuthorizeRoles for the read
    /// and write checklist roles.
    /// </summary>
    [Authorize]
    [AuthorizeRoles("ChecklistsRead", "ChecklistsWrite")]
    [Route("/checklists")]
    public class ChecklistIndex : BasePageComponent
    {
        /// <summary>
        /// Acts as the grid's data source and is mutated in place by delete and close, so the grid
        /// must be reloaded after each change.
        /// </summary>
        private List<ChecklistListDTO> items = [];
        
        /// <summary>
        /// Cascading parameter resolved by the name "MessageBox". The property writes into the
        /// inherited field _messageBox, so the value is held in the base's storage rather than in a
        /// field of this class.
        /// </summary>
        [CascadingParameter(Name = "MessageBox")]
        protected IMessageBox MessageBox { get => _messageBox; set => _messageBox = value; }

        /// <summary>
        /// Runs the load through the inherited ModalTaskWithErrorMessage helper, handing it the
        /// German failure text that goes with this step. If the load throws, items keeps its empty
        /// initial list.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await ModalTaskWithErrorMessage(async () => 
            {
                items = await repo.GetList();
            }, "Die Gefährdungsbeurteilung konnten nicht geladen werden.");
        }

        /// <summary>
        /// Navigates relative to the app base to the create page. Any exception from navigation is
        /// turned into a generic error message box instead of propagating.
        /// </summary>
        private async Task onInsertRow()
        {
            try
            {
                nav.NavigateTo("checklists/create");
            }
            catch (Exception)
            {
                await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
            }
        }

        /// <summary>
        /// Builds the work route from the checklist Id; for example, Id 42 gives
        /// checklists/work/42.
        /// </summary>
        private async Task onWorkRow(ChecklistListDTO checklist)
        {
            try
            {
                nav.NavigateTo($"checklists/work/{checklist.Id}");
            }
            catch (Exception)
            {
                await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
            }
        }

        /// <summary>
        /// The same edit route is used for both the "Ändern" (change) and "Anzeigen" (show)
        /// buttons, which differ only in their label.
        /// </summary>
        private async Task onEditRow(ChecklistListDTO checklist)
        {
            try
            {
                nav.NavigateTo($"checklists/edit/{checklist.Id}");
            }
            catch (Exception)
            {
                await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
            }
        }

        /// <summary>
        /// Deletion runs inside the inherited helper, so a failing delete request surfaces as the
        /// helper's error with the given message.
        /// </summary>
        private async Task onDeleteRow(ChecklistListDTO item)
        {
            await ModalTaskWithErrorMessage(async () => 
            {
                // Confirm is compared with == true, so a dismissed dialog with no answer counts
                // the same as "Nein" and nothing is deleted.
                if (await MessageBox.Confirm($"Wollen Sie die Gefährdungsbeurteilung \"{item.No}\" wirklich löschen?", "Löschen bestätigen", new ConfirmOptions { OkButtonText = "Ja", CancelButtonText = "Nein" }) == true)
                {
                    // The server delete comes first; if it throws, the local list and the grid are
                    // left untouched.
                    await repo.Delete(item.Id);
                    // Removal uses the same object instance the grid row was built from, so
                    // reference equality finds it.
                    items.Remove(item);
                    // Reload makes the grid re-read items after the in-place removal, since the
                    // list object itself did not change.
                    await Grid.Reload();
                }
            }, "Die Beurteilung konnte nicht gelöscht werden.");
        }

        /// <summary>
        /// Unlike delete, this handler manages IsLoading and errors itself, because it must show a
        /// success dialog that includes the count returned by the server.
        /// </summary>
        private async Task onCloseRow(ChecklistListDTO item)
        {
            try
            {
                if (await MessageBox.Confirm($"Wollen Sie die Gefährdungsbeurteilung \"{item.No}\" wirklich abschließen? Es können dann keine Änderungen mehr vorgenommen werden!", "Abschließen bestätigen", new ConfirmOptions { OkButtonText = "Ja", CancelButtonText = "Nein" }) == true)
                {
                    // Setting IsLoading makes the SpinLoader in BuildRenderTree show its spinner
                    // instead of the grid while the close request runs.
                    IsLoading = true;
                    // Close returns an integer that the success message reports as the number of
                    // defects created; for example, 3 gives "es wurden 3 Mängel angelegt".
                    int result = await repo.Close(item.Id);
                    await MessageBox.Show($"Die Gefährdungsbeurteilung ist abgeschlossen, es wurden {result} Mängel angelegt.", "Erfolg");
                    // update grid
                    item.State = ChecklistState.Closed;
                    await Grid.Reload();
                    // IsLoading is only reset on the success path here. The catch block resets it
                    // separately, and a cancelled confirm never set it.
                    IsLoading = false;
                }
            }
            catch (Exception)
            {
                // Errors from Close, from the success dialog or from Grid.Reload all end up in
                // this single failure message.
                await MessageBox.Show("Die Gefährdungsbeurteilung konnte nicht abgeschlossen werden.", "Fehler");
                IsLoading = false;
            }
        }

        /// <summary>
        /// reportName comes from the Value of the chosen split-button item, such as ChecklistEdit
        /// or ChecklistReport. It is passed with the checklist Id and the "checklist" kind to build
        /// the report URL.
        /// </summary>
        private async Task onReportRow(ChecklistListDTO checklist, string reportName)
        {
            await ModalTaskWithErrorMessage(async () => 
            {
                var url = rpt.GetReportUrl(reportName, checklist.Id, "checklist");

                // The first argument is an empty string and the second is the URL produced by the
                // reports repository.
                await js.TriggerFileDownloadAsync("", url);
            }, "Der Bericht konnte nicht erstellt werden.");
        }

        /// <summary>
        /// Requests the named export "ChecklistsExport" and then saves the returned file through
        /// the JS interop wrapper.
        /// </summary>
        private async Task onExcelExport()
        {
            await ModalTaskWithErrorMessage(async () =>
            {
                FileWrapper file = await exp.GetExcelExport("ChecklistsExport");
                    // The information dialog is awaited before SaveAs, so the file is written to
                    // disk only after the user has dismissed it.
                    await MessageBox.Show("Der Export ist vorbereitet und wird im Downloadordner abgelegt.", "Information");

                    // -> disk
                    await file.SaveAs(js);
            }, "Der Export konnte nicht erstellt werden.");
        }

        /// <summary>
        /// Injected services are assigned by the framework before lifecycle methods run, which is
        /// why they are initialised with null! rather than checked.
        /// </summary>
        [Inject]
        private IChecklistsRepo repo { get; set; } = null!;

        [Inject]
        private NavigationManager nav { get; set; } = null!;

        [Inject]
        private IReportsRepo rpt { get; set; } = null!;

        [Inject]
        private IExcelExportsRepo exp { get; set; } = null!;

        [Inject] 
        private JalrevioJs js { get; set; } = null!;

        /// <summary>
        /// Builds the page container, a title bar and a content row. Sequence numbers are fixed
        /// literals in source order so the diffing algorithm can match frames between renders;
        /// reordering or reusing them within this method would break updates.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container d-sm-flex flex-column");

            // title bar
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row jalrevio-title");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-sm-flex flex-sm-grow-1");
            // The back button calls the inherited OnBack handler.
            builder.OpenComponent<RadzenButton>(6);
            builder.AddComponentParameter(7, "Icon", "arrow_back");
            builder.AddComponentParameter(8, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnBack));
            builder.CloseComponent();
            builder.AddMarkupContent(9, "<h3 class=\"mb-0 ms-2\">Gefährdungsbeurteilungen</h3>");
            builder.CloseElement();

            builder.OpenComponent<RadzenSplitButton>(10);
            builder.AddComponentParameter(11, "Text", "Auswertungen");
            builder.AddComponentParameter(12, "AlwaysOpenPopup", true);
            builder.AddComponentParameter(13, "ButtonStyle", ButtonStyle.Secondary);
            // The lambda ignores which item was clicked, so both the main button and the single
            // "Excel-Export" entry start the export.
            builder.AddComponentParameter(14, "Click", EventCallback.Factory.Create<RadzenSplitButtonItem>(this, (RadzenSplitButtonItem _) => onExcelExport()));
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenComponent<RadzenSplitButtonItem>(16);
                menu.AddComponentParameter(17, "Text", "Excel-Export");
                menu.CloseComponent();
            }));
            builder.CloseComponent();

            // Only users in the ChecklistsWrite role see the "Neu" button. The AuthenticationState
            // context parameter is not used.
            builder.OpenComponent<AuthorizeView>(18);
            builder.AddComponentParameter(19, "Roles", "ChecklistsWrite");
            builder.AddAttribute(20, "ChildContent", (RenderFragment<AuthenticationState>)(context => authorized =>
            {
                authorized.OpenComponent<RadzenButton>(21);
                authorized.AddComponentParameter(22, "Icon", "add_circle_outline");
                authorized.AddComponentParameter(23, "Style", "margin-left: 10px");
                authorized.AddComponentParameter(24, "Text", "Neu");
                authorized.AddComponentParameter(25, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onInsertRow));
                authorized.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();

            // content
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "row jalrevio-content");
            // SpinLoader receives the current IsLoading on every render and shows BuildGrid
            // through ContentTemplate only when not loading.
            builder.OpenComponent<SpinLoader>(28);
            builder.AddComponentParameter(29, "Center", true);
            builder.AddComponentParameter(30, "IsLoading", IsLoading);
            builder.AddAttribute(31, "ContentTemplate", (RenderFragment)BuildGrid);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// The grid uses single expand mode, so opening one row's detail template closes the one
        /// opened before. Paging is set to 30 rows per page, and all filter and operator labels are
        /// supplied in German.
        /// </summary>
        private void BuildGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenDataGrid<ChecklistListDTO>>(0);
            builder.AddComponentParameter(1, "Data", (IEnumerable<ChecklistListDTO>)items);
            builder.AddComponentParameter(2, "AllowPaging", true);
            builder.AddComponentParameter(3, "PageSize", 30);
            builder.AddComponentParameter(4, "ExpandMode", DataGridExpandMode.Single);
            builder.AddComponentParameter(5, "AllowSorting", true);
            builder.AddComponentParameter(6, "AllowFiltering", true);
            builder.AddComponentParameter(7, "FilterMode", FilterMode.SimpleWithMenu);
            builder.AddComponentParameter(8, "Responsive", false);
            builder.AddComponentParameter(9, "Style", "height: 95%");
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
            // BuildDetails serves as the per-row detail template shown when a row is expanded.
            builder.AddAttribute(25, "Template", (RenderFragment<ChecklistListDTO>)BuildDetails);
            builder.AddAttribute(26, "Columns", (RenderFragment)BuildColumns);
            // Captures the rendered grid into the inherited Grid property. onDeleteRow and
            // onCloseRow depend on this capture having happened before they call Grid.Reload.
            builder.AddComponentReferenceCapture(27, value => Grid = (RadzenDataGrid<ChecklistListDTO>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// The four simple columns go through AddColumn with outer sequences 0 to 3, and the two
        /// templated columns continue from 4. Each AddColumn call opens its own region, so the
        /// inner numbers 0 to 3 it uses do not clash.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder builder)
        {
            AddColumn(builder, 0, "No", "Nr", "6rem");
            AddColumn(builder, 1, "ScopeDescription", "Typ", "8rem");
            AddColumn(builder, 2, "TesteeDescription", "Objekt", null);
            AddColumn(builder, 3, "SubdivisionDescription", "Teilbegehung", "14rem");

            builder.OpenComponent<RadzenDataGridColumn<ChecklistListDTO>>(4);
            // Property stays set to TargetDate so sorting and filtering work on the raw date,
            // while the template only changes how it is displayed.
            builder.AddComponentParameter(5, "Property", "TargetDate");
            builder.AddComponentParameter(6, "Title", "Termin");
            builder.AddComponentParameter(7, "Width", "6rem");
            builder.AddAttribute(8, "Template", (RenderFragment<ChecklistListDTO>)(data => cell =>
            {
                // "{0:d}" formats with the current culture's short date pattern. A null TargetDate
                // formats as an empty string, leaving the cell blank.
                cell.AddContent(9, string.Format("{0:d}", data.TargetDate));
            }));
            builder.CloseComponent();

            builder.OpenComponent<RadzenDataGridColumn<ChecklistListDTO>>(10);
            builder.AddComponentParameter(11, "Title", "Fortschritt");
            builder.AddComponentParameter(12, "Sortable", false);
            builder.AddComponentParameter(13, "Filterable", false);
            builder.AddComponentParameter(14, "Width", "8rem");
            // Progress is not sortable or filterable because it has no bound Property and is
            // derived from several fields.
            builder.AddAttribute(15, "Template", (RenderFragment<ChecklistListDTO>)(data => cell =>
            {
                // A closed checklist shows text instead of a bar. An open one shows a
                // ChecklistProgress with CntWork over CntBase, for example 12 of 40. When CntBase
                // is 0 the cell stays empty.
                if (data.State == ChecklistState.Closed)
                {
                    cell.AddContent(16, "abgeschlossen");
                }
                else if (data.CntBase > 0)
                {
                    cell.OpenComponent<ChecklistProgress>(17);
                    cell.AddComponentParameter(18, "Nom", data.CntWork);
                    cell.AddComponentParameter(19, "Denom", data.CntBase);
                    cell.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wrapping the column in a region gives it a private sequence space, so every call can use
        /// 0 to 3 while only the outer sequence must differ per call. Width is optional; passing
        /// null leaves the grid's default width for that column.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence, string property, string title, string? width)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenDataGridColumn<ChecklistListDTO>>(0);
            builder.AddComponentParameter(1, "Property", property);
            builder.AddComponentParameter(2, "Title", title);
            if (width != null)
            {
                builder.AddComponentParameter(3, "Width", width);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Returns a fragment for one checklist. The outer container and row are closed by the last
        /// two CloseElement calls, after the details column (col-sm-10) and the actions column
        /// (col-sm-2).
        /// </summary>
        private RenderFragment BuildDetails(ChecklistListDTO checklist) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container jalrevio-details");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");

            // details
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-sm-10");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row");
            builder.OpenComponent<RadzenAccordion>(8);
            builder.AddAttribute(9, "Items", (RenderFragment)(accordion => BuildAccordionItems(accordion, checklist)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // actions
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-sm-2 pe-0 d-grid gap-2 align-content-start");

            builder.OpenComponent<AuthorizeView>(12);
            builder.AddComponentParameter(13, "Roles", "ChecklistsWrite");
            // Authorized users get four buttons. "Löschen" (delete) and "Abschließen" (close) are
            // disabled once the checklist is closed.
            builder.AddAttribute(14, "Authorized", (RenderFragment<AuthenticationState>)(context => buttons =>
            {
                AddRowButton(buttons, 0, "Durchführung", () => onWorkRow(checklist));
                // The edit button reads "Anzeigen" (show) when the checklist is closed or is not
                // the current version, and "Ändern" (change) otherwise; both go to the same edit
                // route.
                AddRowButton(buttons, 1, checklist.State == ChecklistState.Closed || !checklist.IsCurrentVersion ? "Anzeigen" : "Ändern", () => onEditRow(checklist));
                AddRowButton(buttons, 2, "Löschen", () => onDeleteRow(checklist), checklist.State == ChecklistState.Closed);
                AddRowButton(buttons, 3, "Abschließen", () => onCloseRow(checklist), checklist.State == ChecklistState.Closed);
            }));
            // Users without ChecklistsWrite get only the work and show buttons, with no delete or
            // close.
            builder.AddAttribute(15, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => buttons =>
            {
                AddRowButton(buttons, 0, "Durchführung", () => onWorkRow(checklist));
                AddRowButton(buttons, 1, "Anzeigen", () => onEditRow(checklist));
            }));
            builder.CloseComponent();

            builder.OpenComponent<RadzenSplitButton>(16);
            builder.AddComponentParameter(17, "Text", "Auswertungen");
            builder.AddComponentParameter(18, "AlwaysOpenPopup", true);
            builder.AddComponentParameter(19, "ButtonStyle", ButtonStyle.Base);
            builder.AddComponentParameter(20, "Shade", Shade.Dark);
            builder.AddComponentParameter(21, "Size", ButtonSize.Small);
            // The clicked item's Value is forwarded as the report name to onReportRow.
            builder.AddComponentParameter(22, "Click", EventCallback.Factory.Create<RadzenSplitButtonItem>(this, (RadzenSplitButtonItem item) => onReportRow(checklist, item.Value)));
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenComponent<RadzenSplitButtonItem>(24);
                menu.AddComponentParameter(25, "Text", "Erfassungsbogen");
                menu.AddComponentParameter(26, "Value", "ChecklistEdit");
                menu.CloseComponent();

                menu.OpenComponent<RadzenSplitButtonItem>(27);
                menu.AddComponentParameter(28, "Text", "Ergebnisbericht");
                menu.AddComponentParameter(29, "Value", "ChecklistReport");
                menu.CloseComponent();

                // The defect list entry is shown only to the DefectsRead role and is enabled only
                // when the checklist is closed.
                menu.OpenComponent<AuthorizeView>(30);
                menu.AddComponentParameter(31, "Roles", "DefectsRead");
                menu.AddAttribute(32, "ChildContent", (RenderFragment<AuthenticationState>)(context => defects =>
                {
                    defects.OpenComponent<RadzenSplitButtonItem>(33);
                    defects.AddComponentParameter(34, "Text", "Mängelliste");
                    defects.AddComponentParameter(35, "Value", "ChecklistDefects");
                    defects.AddComponentParameter(36, "Disabled", checklist.State != ChecklistState.Closed);
                    defects.CloseComponent();
                }));
                menu.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Only the first accordion panel has its open state bound, through the inherited
        /// IsDetailExpanded and SetDetailExpanded keyed by the checklist. The progress,
        /// participants and categories panels keep no remembered state across renders.
        /// </summary>
        private void BuildAccordionItems(RenderTreeBuilder builder, ChecklistListDTO checklist)
        {
            // general
            builder.OpenComponent<RadzenAccordionItem>(0);
            builder.AddComponentParameter(1, "Text", "Allgemein");
            builder.AddComponentParameter(2, "Selected", IsDetailExpanded(checklist));
            builder.AddComponentParameter(3, "SelectedChanged", EventCallback.Factory.Create<bool>(this, (bool expanded) => SetDetailExpanded(checklist, expanded)));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(general =>
            {
                AddInfoRow(general, 0, "GBU-Nr.", checklist.No);
                // This row uses the scope description as its label and the testee description as
                // its value, so the label changes with the checklist type.
                AddInfoRow(general, 1, checklist.ScopeDescription, checklist.TesteeDescription);
                AddInfoRow(general, 2, "Teilbegehung", checklist.SubdivisionDescription);
                AddInfoRow(general, 3, "Adresse", checklist.TesteeAddress);
                AddInfoRow(general, 4, "Bereich", checklist.DepartmentDescription);
                AddInfoRow(general, 5, "Verantwortlich", checklist.ResponsibleDescription);
                // The null-conditional passes null for a missing date, and AddInfoRow then renders
                // an empty value cell.
                AddInfoRow(general, 6, "Durchgeführt am", checklist.TargetDate?.ToShortDateString());
                AddInfoRow(general, 7, "Datenstand", checklist.Version);

                general.OpenElement(8, "div");
                general.AddAttribute(9, "class", "row");
                general.OpenElement(10, "pre");
                general.AddAttribute(11, "class", "col-sm-12 mt-1");
                // A pre element keeps the line breaks and spacing of the remark text.
                general.AddContent(12, checklist.Remark);
                general.CloseElement();
                general.CloseElement();
            }));
            builder.CloseComponent();

            // progress
            builder.OpenComponent<RadzenAccordionItem>(5);
            builder.AddComponentParameter(6, "Text", "Fortschritt");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(progress =>
            {
                // The counters use a narrow, right-aligned value column instead of the default
                // col-sm-9, so the numbers line up.
                AddInfoRow(progress, 0, "Offene Fragen", checklist.CntOpen, "col-sm-1 text-end");
                AddInfoRow(progress, 1, "Ok", checklist.CntOk, "col-sm-1 text-end");
                AddInfoRow(progress, 2, "Mit Mängeln", checklist.CntFail, "col-sm-1 text-end");
                AddInfoRow(progress, 3, "Gesamt", checklist.CntBase, "col-sm-1 text-end");
                AddInfoRow(progress, 4, "Entfallen", checklist.CntOmit, "col-sm-1 text-end");
            }));
            builder.CloseComponent();

            // participants
            builder.OpenComponent<RadzenAccordionItem>(8);
            builder.AddComponentParameter(9, "Text", "Teilnehmende");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(members =>
            {
                // With no members, a single placeholder row is rendered instead. The same sequence
                // numbers are reused on each loop pass, which the renderer allows for repeated
                // content.
                if (checklist.ChecklistsMembers.Count > 0)
                {
                    foreach (ChecklistsMembers member in checklist.ChecklistsMembers)
                    {
                        members.OpenElement(0, "div");
                        members.AddAttribute(1, "class", "row");
                        members.OpenElement(2, "div");
                        members.AddAttribute(3, "class", "col-sm-6");
                        // Person is dereferenced directly, while MemberRole uses ?. so a member
                        // without a role shows an empty role cell.
                        members.AddContent(4, member.Person.Description);
                        members.CloseElement();
                        members.OpenElement(5, "div");
                        members.AddAttribute(6, "class", "col-sm-6");
                        members.AddContent(7, member.MemberRole?.Description);
                        members.CloseElement();
                        members.CloseElement();
                    }
                }
                else
                {
                    members.AddMarkupContent(8, "<div class=\"row\"><div class=\"col-sm-12\">Keine Teilnehmer ausgewählt</div></div>");
                }
            }));
            builder.CloseComponent();

            // categories
            builder.OpenComponent<RadzenAccordionItem>(11);
            builder.AddComponentParameter(12, "Text", "Kategorien");
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(areas =>
            {
                // Each category row shows its full description alongside its own ChecklistProgress
                // of CntWork over CntBase.
                if (checklist.Areas.Count > 0)
                {
                    foreach (ChecklistAreasDTO area in checklist.Areas)
                    {
                        areas.OpenElement(0, "div");
                        areas.AddAttribute(1, "class", "row");
                        areas.OpenElement(2, "div");
                        areas.AddAttribute(3, "class", "col-sm-10");
                        areas.AddContent(4, area.FullDescription);
                        areas.CloseElement();
                        areas.OpenElement(5, "div");
                        areas.AddAttribute(6, "class", "col-sm-2");
                        areas.OpenComponent<ChecklistProgress>(7);
                        areas.AddComponentParameter(8, "Nom", area.CntWork);
                        areas.AddComponentParameter(9, "Denom", area.CntBase);
                        areas.CloseComponent();
                        areas.CloseElement();
                        areas.CloseElement();
                    }
                }
                else
                {
                    areas.AddMarkupContent(10, "<div class=\"row\"><div class=\"col-sm-12\">Keine Kategorien ausgewählt</div></div>");
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders a label and value row inside its own region, so callers only need distinct outer
        /// sequences. The value is an object, so numbers and strings are rendered through
        /// AddContent and null renders nothing.
        /// </summary>
        private static void AddInfoRow(RenderTreeBuilder builder, int sequence, string? label, object? value, string valueClass = "col-sm-9")
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-3 jalrevio-label");
            builder.AddContent(4, label);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", valueClass);
            builder.AddContent(7, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The method is an instance method rather than static because EventCallback.Factory.Create
        /// needs this as the receiver. That lets the page re-render after the async handler
        /// finishes. Disabled defaults to false, so buttons not given a flag are always enabled.
        /// </summary>
        private void AddRowButton(RenderTreeBuilder builder, int sequence, string text, Func<Task> onClick, bool disabled = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenButton>(0);
            builder.AddComponentParameter(1, "Text", text);
            builder.AddComponentParameter(2, "ButtonStyle", ButtonStyle.Base);
            builder.AddComponentParameter(3, "Shade", Shade.Dark);
            builder.AddComponentParameter(4, "Size", ButtonSize.Small);
            builder.AddComponentParameter(5, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddComponentParameter(6, "Disabled", disabled);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
