/*
 * Shows the locations the user may see as a pageable, sortable and filterable Radzen grid, with
 * per-row details, actions and reports. The render tree is built by hand with RenderTreeBuilder
 * rather than markup. OnInitializedAsync fills the items list once, and BuildGrid binds that list
 * as the grid's Data and captures the grid into Grid. Expanding a row calls BuildLocationDetails,
 * which adds an accordion, role-dependent buttons and a report split button. Those controls call
 * the handlers, which navigate, delete after confirmation, or start downloads through the JS
 * interop service. The static Add* helpers wrap each piece in its own region so that their
 * sequence numbers do not collide.
 */
using BlazorPro.Spinkit;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.Location;

[Authorize]
[AuthorizeRoles(new[] { "PayingOfficesRead", "PayingOfficesWrite" })]
[Route("/locations")]
public partial class LocationIndex : BasePageComponent {

    #region "Komponentenverwaltung"

    // Starts as an empty list so the grid has data to bind before loading finishes. The loader
    // replaces the list, and onDeleteRow removes entries from it in place.
    private List<LocationIndexDTO> items = [];

    [Inject]
    private JalrevioJs js { get; set; }
    [Inject]
    private IFileRepo fileRepo { get; set; }
    [Inject]
    private IExcelExportsRepo exp { get; set; }
    [Inject]
    private IReportsRepo rpt { get; set; }
    [Inject]
    private NavigationManager nav { get; set; }
    [Inject]
    private IPayingOfficeRepo poRepo { get; set; }
    [Inject]
    private ILocationsRepo repo { get; set; }

    // The setter stores the value cascaded under the name "MessageBox" in _messageBox, and every
    // handler's dialogs go through this property.
    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox MessageBox {
        get { return _messageBox; }
        set { _messageBox = value; }
    }

    #endregion

    #region "Initialisierung"

    // Runs once when the page is created. The error text is handed to ModalTaskWithErrorMessage
    // for the failure case. Assigning a new list to items means the next render gives the grid a
    // new Data reference.
    protected override async Task OnInitializedAsync() {
        await ModalTaskWithErrorMessage(async () => {
            items = await repo.GetIndexList();
        }, "Die Gebäude konnten nicht geladen werden.");
    }

    #endregion

    #region "Menufunktionen"

    // NavigateTo returns synchronously, so the catch can only see exceptions raised while starting
    // navigation, not failures on the target page.
    private async Task onInsertRow() {
        try {
            nav.NavigateTo("locations/create");
        }
        catch (Exception) {
            await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
            return;
        }
    }

    // The relative URI resolves against the app's base URI, giving for example "locations/edit/7"
    // for Id 7.
    private async Task onEditRow(LocationIndexDTO item) {
        try {
            nav.NavigateTo($"locations/edit/{item.Id}");
        }
        catch (Exception) {
            await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
            return;
        }
    }

    // The route carries the location's Id, not a paying office Id, so the target page works from
    // the location.
    private async Task onPayingOfficeRow(LocationIndexDTO item) {
        try {
            nav.NavigateTo($"payingoffices/locationedit/{item.Id}");
        }
        catch (Exception) {
            await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
            return;
        }
    }

    // Any confirmation result other than true, including "Nein", leaves both the server data and
    // the list untouched.
    private async Task onDeleteRow(LocationIndexDTO item) {
        try {
            var result = await MessageBox.Confirm(
                $"Wollen Sie das Gebäude \"{item.Description}\" wirklich löschen?", "Löschen bestätigen",
                new() { OkButtonText = "Ja", CancelButtonText = "Nein" });

            // Only an explicit Yes deletes. The row is removed only after the server delete
            // succeeded.
            if (result == true) {
                // IsLoading is passed to the SpinLoader in BuildRenderTree. Setting it first shows
                // the spinner while the delete runs.
                IsLoading = true;
                await repo.Delete(item.Id);
                items.Remove(item);
                // Remove changes the same list object the grid already holds, and the Data
                // reference does not change. Reload makes the grid re-read that list so the
                // removed row disappears.
                await Grid.Reload();
                IsLoading = false;
            }
        }
        catch (Exception) {
            // If the delete throws, Remove is never reached, so the row stays visible. Only the
            // spinner flag needs resetting here.
            await MessageBox.Show("Das Gebäude konnte nicht gelöscht werden.", "Fehler");
            IsLoading = false;
        }
    }

    #endregion

    #region "Reportfunktionen"

    // The report URL comes from the report name, the location Id and an optional origin. The
    // download is started with an empty file name, unlike onDownloadAttachment, which passes one.
    private async Task onReportRow(LocationIndexDTO item, string reportName, string origin = "") {
        await ModalTaskWithErrorMessage(async () => {
            var url = rpt.GetReportUrl(reportName, item.Id, origin);
            await js.TriggerFileDownloadAsync("", url);
        }, "Der Bericht konnte nicht erstellt werden.");
    }

    // Menu values have the form "Report|origin". For example, "TotalReport|building" splits into
    // "TotalReport" and "building", while "PayingOfficeReport" has no bar and gets origin "".
    private Task onReportMenu(LocationIndexDTO item, RadzenSplitButtonItem menuItem) {
        var parts = menuItem.Value.Split('|');
        return onReportRow(item, parts[0], parts.Length > 1 ? parts[1] : "");
    }

    // The user is told about the download before SaveAs starts it. A failed fetch therefore shows
    // only the error text, never the information box.
    private async Task onExcelExport() {
        await ModalTaskWithErrorMessage(async () => {
            var file = await exp.GetExcelExport("LocationsExport");
            await MessageBox.Show("Der Export ist vorbereitet und wird im Downloadordner abgelegt.", "Information");
            await file.SaveAs(js);
        }, "Der Export konnte nicht erstellt werden.");
    }

    #endregion

    #region "Dateianhänge"

    private async Task onViewAttachment(FileEntry fileEntry) {
        await ModalTaskWithErrorMessage(async () => {
            await MessageBox.ShowImage(fileEntry);
        }, "Der Anhang konnte nicht angezeigt werden.");
    }

    // Path.GetFileName keeps the last segment of StorageLocation. For example, "files/12/plan.pdf"
    // gives "plan.pdf" as the suggested download name.
    private async Task onDownloadAttachment(FileEntry fileEntry) {
        try {
            var downloadUrl = fileRepo.GetDownloadUrl(fileEntry);
            var fileName = Path.GetFileName(fileEntry.StorageLocation);
            await js.TriggerFileDownloadAsync(fileName, downloadUrl);
        }
        catch (Exception) {
            await MessageBox.Show("Der Anhang konnte nicht heruntergeladen werden.", "Fehler");
        }
    }

    #endregion

    #region "Darstellung"

    // Sequence numbers are fixed literals so the diffing can match each frame across renders. They
    // must stay constant, not computed.
    protected override void BuildRenderTree(RenderTreeBuilder builder) {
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
        builder.AddMarkupContent(9, "<h3 class=\"mb-0 ms-2\">Gebäude</h3>");
        builder.CloseElement();

        builder.OpenComponent<RadzenSplitButton>(10);
        builder.AddComponentParameter(11, "Text", "Auswertungen");
        builder.AddComponentParameter(12, "AlwaysOpenPopup", true);
        builder.AddComponentParameter(13, "ButtonStyle", ButtonStyle.Secondary);
        // The header split button has a single item, so any click on it, whether the main part or
        // the item, runs the Excel export.
        builder.AddComponentParameter(14, "Click", EventCallback.Factory.Create<RadzenSplitButtonItem>(this, _ => onExcelExport()));
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(menu => {
            menu.OpenComponent<RadzenSplitButtonItem>(0);
            menu.AddComponentParameter(1, "Text", "Excel-Export");
            menu.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<AuthorizeView>(16);
        builder.AddComponentParameter(17, "Roles", "PayingOfficesWrite");
        // The "Neu" button lives inside the ChildContent, so it is rendered only for users in the
        // PayingOfficesWrite role.
        builder.AddAttribute(18, "ChildContent", (RenderFragment<AuthenticationState>)(_ => header => {
            header.OpenComponent<RadzenButton>(0);
            header.AddComponentParameter(1, "Icon", "add_circle_outline");
            header.AddComponentParameter(2, "Style", "margin-left: 10px");
            header.AddComponentParameter(3, "Text", "Neu");
            header.AddComponentParameter(4, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onInsertRow));
            header.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "row jalrevio-content");
        builder.OpenComponent<SpinLoader>(21);
        builder.AddComponentParameter(22, "Center", true);
        // IsLoading is read at render time, so the handlers must trigger a re-render after
        // changing it for the spinner to follow.
        builder.AddComponentParameter(23, "IsLoading", IsLoading);
        // The grid is the spinner's content template, so it is built only when SpinLoader renders
        // that template.
        builder.AddAttribute(24, "ContentTemplate", (RenderFragment)BuildGrid);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    // Paging shows 30 rows per page, and all the filter-menu texts are supplied in German.
    private void BuildGrid(RenderTreeBuilder builder) {
        builder.OpenComponent<RadzenDataGrid<LocationIndexDTO>>(0);
        builder.AddComponentParameter(1, "Data", items);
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
        // The Template renders the detail panel of an expanded row. With ExpandMode.Single, at
        // most one row's details are open at a time.
        builder.AddAttribute(25, "Template", (RenderFragment<LocationIndexDTO>)(location => details => BuildLocationDetails(details, location)));
        builder.AddAttribute(26, "Columns", (RenderFragment)BuildColumns);
        // The captured instance is the Grid that onDeleteRow reloads. Grid is set only after the
        // grid has rendered.
        builder.AddComponentReferenceCapture(27, value => Grid = (RadzenDataGrid<LocationIndexDTO>)value);
        builder.CloseComponent();
    }

    private void BuildLocationDetails(RenderTreeBuilder builder, LocationIndexDTO location) {
        // True when there is no paying office or its data is incomplete. For example,
        // HasPayingOffice true with IsPayingOfficeValid false still gives true. The flag disables
        // the "Geschäftsstelle" button and the paying office report.
        var payingOfficeMissing = !location.HasPayingOffice || !location.IsPayingOfficeValid;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container jalrevio-details");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "col-sm-10");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "row");
        builder.OpenComponent<RadzenAccordion>(8);
        builder.AddAttribute(9, "Items", (RenderFragment)(accordion => BuildAccordionItems(accordion, location)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-sm-2 pe-0 d-grid gap-2 align-content-start");
        builder.OpenComponent<AuthorizeView>(12);
        builder.AddComponentParameter(13, "Roles", "PayingOfficesWrite");
        // Writers get "Ändern" and "Löschen". Others get "Anzeigen", which opens the same edit
        // route. Both sets keep the "Geschäftsstelle" button.
        builder.AddAttribute(14, "Authorized", (RenderFragment<AuthenticationState>)(_ => buttons => {
            AddRowButton(buttons, 0, "Ändern", () => onEditRow(location), false);
            AddRowButton(buttons, 1, "Löschen", () => onDeleteRow(location), false);
            AddRowButton(buttons, 2, "Geschäftsstelle", () => onPayingOfficeRow(location), payingOfficeMissing);
        }));
        builder.AddAttribute(15, "NotAuthorized", (RenderFragment<AuthenticationState>)(_ => buttons => {
            AddRowButton(buttons, 0, "Anzeigen", () => onEditRow(location), false);
            AddRowButton(buttons, 1, "Geschäftsstelle", () => onPayingOfficeRow(location), payingOfficeMissing);
        }));
        builder.CloseComponent();

        builder.OpenComponent<RadzenSplitButton>(16);
        builder.AddComponentParameter(17, "Text", "Auswertungen");
        builder.AddComponentParameter(18, "AlwaysOpenPopup", true);
        builder.AddComponentParameter(19, "ButtonStyle", ButtonStyle.Base);
        builder.AddComponentParameter(20, "Shade", Shade.Light);
        builder.AddComponentParameter(21, "Size", ButtonSize.Small);
        // The selected item's Value is split by onReportMenu into report name and origin for this
        // row's location.
        builder.AddComponentParameter(22, "Click", EventCallback.Factory.Create<RadzenSplitButtonItem>(this, item => onReportMenu(location, item)));
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(menu => BuildReportItems(menu, location, payingOfficeMissing)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildAccordionItems(RenderTreeBuilder builder, LocationIndexDTO location) {
        builder.OpenComponent<RadzenAccordionItem>(0);
        builder.AddComponentParameter(1, "Text", "Allgemein");
        // The open state of "Allgemein" is read from IsDetailExpanded and reported back through
        // SetDetailExpanded for this location, so the page supplies it on each render.
        builder.AddComponentParameter(2, "Selected", IsDetailExpanded(location));
        builder.AddComponentParameter(3, "SelectedChanged", EventCallback.Factory.Create<bool>(this, expanded => SetDetailExpanded(location, expanded)));
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(general => {
            AddDetailRow(general, 0, "Bezeichnung", location.Description);
            AddDetailRow(general, 1, "Bereich", location.DepartmentDescription);
            AddDetailRow(general, 2, "Verantwortlich", location.ResponsibleDescription);
            AddDetailRow(general, 3, "Straße", location.StreetAddress);
            // The zip code and city are joined with one space. If both are null, the result is a
            // single space.
            AddDetailRow(general, 4, "PLZ, Ort", $"{location.ZipAddress} {location.CityAddress}");
            // There are three states: no paying office gives "keine", incomplete data gives the
            // warning text, and valid data gives "vorhanden".
            AddDetailRow(general, 5, "Geschäftsstelle", location.HasPayingOffice
                ? location.IsPayingOfficeValid ? "vorhanden" : "die Daten zur Geschäftstelle sind unvollständig"
                : "keine");
            AddDetailRow(general, 6, "Techn. Anlagen", location.FacilitiesDescriptions);
            AddDetailRow(general, 7, "Brandschutz", location.FireProtectionDescriptions);
            AddDetailRow(general, 8, "Funktionen", location.FunctionsDescriptions);
            general.OpenElement(9, "div");
            general.AddAttribute(10, "class", "row");
            general.OpenElement(11, "pre");
            general.AddAttribute(12, "class", "col mt-1");
            // A pre element keeps the remark's line breaks and spacing as entered.
            general.AddContent(13, location.Remark);
            general.CloseElement();
            general.CloseElement();
        }));
        builder.CloseComponent();

        // The attachments section appears only when at least one entry exists, so locations
        // without files show "Allgemein" alone.
        if (location.LocationsFileEntries.Count > 0) {
            builder.OpenComponent<RadzenAccordionItem>(5);
            builder.AddComponentParameter(6, "Text", "Dateianhänge");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(attachments => {
                attachments.OpenComponent<AttachmentsIndexList>(0);
                // The file entries are projected into a new list on every render of this item.
                attachments.AddComponentParameter(1, "Attachments", location.LocationsFileEntries.Select(x => x.FileEntry).ToList());
                attachments.AddComponentParameter(2, "OnViewAttachment", EventCallback.Factory.Create<FileEntry>(this, onViewAttachment));
                attachments.AddComponentParameter(3, "OnDownloadAttachment", EventCallback.Factory.Create<FileEntry>(this, onDownloadAttachment));
                attachments.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    // Each report item is disabled when its data is missing. The paying office overview needs a
    // valid paying office. Building and paying office reports need LastCheck or
    // PayingOfficeLastCheck respectively. The defect and total reports are rendered only for users
    // in the DefectsRead role.
    private static void BuildReportItems(RenderTreeBuilder builder, LocationIndexDTO location, bool payingOfficeMissing) {
        AddReportItem(builder, 0, "Geschäftsstellenübersicht", "PayingOfficeReport", payingOfficeMissing);

        builder.OpenComponent<AuthorizeView>(1);
        builder.AddComponentParameter(2, "Roles", "DefectsRead");
        builder.AddAttribute(3, "ChildContent", (RenderFragment<AuthenticationState>)(_ => reports => {
            AddReportItem(reports, 0, "Mängel letzter GBU des Gebäudes", "ChecklistDefects|building", !location.LastCheck.HasValue);
            AddReportItem(reports, 1, "Mängel letzter GBU der Geschäftsstelle", "ChecklistDefects|payingoffice", !location.PayingOfficeLastCheck.HasValue);
            AddReportItem(reports, 2, "Gesamtbericht Gebäude", "TotalReport|building", !location.LastCheck.HasValue);
            AddReportItem(reports, 3, "Gesamtbericht Geschäftsstelle", "TotalReport|payingoffice", !location.PayingOfficeLastCheck.HasValue);
        }));
        builder.CloseComponent();
    }

    // The Address column gets no width, so it takes whatever space the fixed-width Bezeichnung and
    // Verantwortl. columns leave.
    private static void BuildColumns(RenderTreeBuilder builder) {
        AddColumn(builder, 0, "Description", "Bezeichnung", "16rem");
        AddColumn(builder, 1, "Address", "Adresse", null);
        AddColumn(builder, 2, "ResponsibleDescription", "Verantwortl.", "12rem");
    }

    // OpenRegion gives the helper its own sequence scope, so its 0 to 3 never clash with the
    // caller's numbers. Width is set only when given.
    private static void AddColumn(RenderTreeBuilder builder, int sequence, string property, string title, string? width) {
        builder.OpenRegion(sequence);
        builder.OpenComponent<RadzenDataGridColumn<LocationIndexDTO>>(0);
        builder.AddComponentParameter(1, "Property", property);
        builder.AddComponentParameter(2, "Title", title);
        if (width != null) {
            builder.AddComponentParameter(3, "Width", width);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    // The label is inserted as markup, while content goes through AddContent and is rendered as
    // text. A null content renders an empty cell.
    private static void AddDetailRow(RenderTreeBuilder builder, int sequence, string label, object? content) {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");
        builder.AddMarkupContent(2, $"<div class=\"col-sm-3 jalrevio-label\">{label}</div>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-sm-9");
        builder.AddContent(5, content);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    // This helper is not static because EventCallback.Factory.Create needs this as the receiver,
    // so the page re-renders after the click task completes. Disabled is added only when true.
    private void AddRowButton(RenderTreeBuilder builder, int sequence, string text, Func<Task> onClick, bool disabled) {
        builder.OpenRegion(sequence);
        builder.OpenComponent<RadzenButton>(0);
        builder.AddComponentParameter(1, "Text", text);
        builder.AddComponentParameter(2, "ButtonStyle", ButtonStyle.Base);
        builder.AddComponentParameter(3, "Shade", Shade.Light);
        builder.AddComponentParameter(4, "Size", ButtonSize.Small);
        builder.AddComponentParameter(5, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        if (disabled) {
            builder.AddComponentParameter(6, "Disabled", true);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    // Unlike AddRowButton, Disabled is always passed here, so an item is enabled explicitly when
    // the flag is false.
    private static void AddReportItem(RenderTreeBuilder builder, int sequence, string text, string value, bool disabled) {
        builder.OpenRegion(sequence);
        builder.OpenComponent<RadzenSplitButtonItem>(0);
        builder.AddComponentParameter(1, "Text", text);
        builder.AddComponentParameter(2, "Value", value);
        builder.AddComponentParameter(3, "Disabled", disabled);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    #endregion

}
