/*
 * Lists defects in a filterable, paged Radzen grid for users in the defect roles. The list is
 * loaded once on initialization, and each row expands into accordion sections for the checkpoint,
 * the linked measure and any attachments. Ticking new defects enables a button that stores the
 * ticked rows in the local repository and moves to measure creation. Attachment view and download,
 * and an Excel export, are handled in the page's handlers. The markup is built by hand in
 * BuildRenderTree, so its hard-coded sequence numbers must stay unique and fixed for Blazor's
 * diffing to work.
 */
using BlazorPro.Spinkit;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using System.Linq.Expressions;

namespace JALREVIO.Client.Pages.DefectsAndMeasures;

[Authorize]
[AuthorizeRoles(["DefectsRead", "DefectsWrite"])]
[Route("/defects")]
public class DefectIndex : BasePageComponent
{
    /// <summary>
    /// Backing data for the grid and the only source of selection state. Each row's Selected flag
    /// is toggled by the status-column checkbox and read by both the "Neue Maßnahme" button and
    /// onInsertAction. The list starts empty, so the grid shows its empty text until loading
    /// completes.
    /// </summary>
    private List<DefectDTO> items = [];

    [Inject]
    private JalrevioJs js { get; set; } = null!;

    [Inject]
    private IFileRepo fileRepo { get; set; } = null!;

    [Inject]
    private NavigationManager nav { get; set; } = null!;

    [Inject]
    private IExcelExportsRepo exp { get; set; } = null!;

    [Inject]
    private IDefectsRepo repo { get; set; } = null!;

    [Inject]
    private LocalRepo local { get; set; } = default!;

    /// <summary>
    /// Supplied by an ancestor that cascades a value named MessageBox, and stored in the inherited
    /// _messageBox field. The handlers dereference it with the null-forgiving operator, so they
    /// rely on that cascade being present.
    /// </summary>
    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox? MessageBox
    {
        get => _messageBox;
        set => _messageBox = value;
    }

    protected override async Task OnInitializedAsync()
    {
        // The load runs through the inherited ModalTaskWithErrorMessage helper together with a
        // German error text. items is replaced only after GetAll returns, so on failure the grid
        // keeps its empty list.
        await ModalTaskWithErrorMessage(async () => items = await repo.GetAll(), "Die Mängel konnten nicht geladen werden.");
    }

    private async Task onAction(DefectDTO defect)
    {
        try
        {
            nav.NavigateTo($"actions/{defect.Id}");
        }
        catch (Exception)
        {
            await MessageBox!.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
        }
    }

    private async Task onInsertAction()
    {
        try
        {
            // Only rows whose Selected flag is true are taken. Only New-state rows render a
            // checkbox, so other rows are taken only if their flag was already set when loaded.
            // For example, 3 ticked out of 30 loaded rows produces a 3-item list.
            List<DefectDTO> selectedItems = items.Where(x => x.Selected == true).ToList();
            // The selection is stored under the key DefectsToMeasure before navigating, so it is
            // already in place when measures/create starts. The path has no leading slash, so
            // NavigationManager resolves it against the app base URI rather than against /defects.
            local["DefectsToMeasure"] = selectedItems;
            nav.NavigateTo($"measures/create");
        }
        catch (Exception)
        {
            await MessageBox!.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
        }
    }

    private async Task onExcelExport()
    {
        // The export file is requested under the name DefectsExport. The awaited information
        // message comes before SaveAs, so saving starts only after Show has completed. Any
        // exception from either step is routed to the helper's export error text.
        await ModalTaskWithErrorMessage(async () =>
        {
            var file = await exp.GetExcelExport("DefectsExport");
            await MessageBox!.Show("Der Export ist vorbereitet und wird im Downloadordner abgelegt.", "Information");
            await file.SaveAs(js);

        }, "Der Export konnte nicht erstellt werden.");
    }

    private async Task onViewAttachment(FileEntry fileEntry)
    {
        await ModalTaskWithErrorMessage(async () =>
        {
            // Display is delegated entirely to the message box's ShowImage. Failures are reported
            // through the helper with the attachment-display error text.
            await MessageBox!.ShowImage(fileEntry);

        }, "Der Anhang konnte nicht angezeigt werden.");
    }

    private async Task onDownloadAttachment(FileEntry fileEntry)
    {
        try
        {
            // The download URL comes from the file repository. The suggested file name is the last
            // segment of the storage location, so "files/report.pdf" becomes "report.pdf". Unlike
            // the view handler, this one uses its own try/catch and a direct error message instead
            // of the helper.
            string downloadUrl = fileRepo.GetDownloadUrl(fileEntry);
            string storageFilename = Path.GetFileName(fileEntry.StorageLocation);
            await js.TriggerFileDownloadAsync(storageFilename, downloadUrl);
        }
        catch (Exception)
        {
            await MessageBox!.Show("Der Anhang konnte nicht heruntergeladen werden.", "Fehler");
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers run from 0 to 200 in source order and identify each call site to the
        // render diff. When adding or moving markup, give it new unique numbers rather than
        // reusing or computing them, or Blazor may mismatch elements between renders.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container d-sm-flex flex-column");

        // Title bar
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row jalrevio-title");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-sm-flex flex-sm-grow-1");
        builder.OpenComponent<RadzenButton>(6);
        builder.AddComponentParameter(7, "Icon", "arrow_back");
        // OnBack is inherited, and this page only wires it to the arrow button.
        builder.AddComponentParameter(8, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnBack));
        builder.CloseComponent();
        builder.AddMarkupContent(9, "<h3 class=\"mb-0 ms-2\">Mängel</h3>");
        builder.CloseElement();

        // AlwaysOpenPopup makes the main button open the item list instead of firing its own
        // click. Click receives the chosen RadzenSplitButtonItem, which the lambda ignores. With
        // the single Excel-Export item, any pick runs onExcelExport.
        builder.OpenComponent<RadzenSplitButton>(10);
        builder.AddComponentParameter(11, "Text", "Auswertungen");
        builder.AddComponentParameter(12, "AlwaysOpenPopup", true);
        builder.AddComponentParameter(13, "ButtonStyle", ButtonStyle.Secondary);
        builder.AddComponentParameter(14, "Click", EventCallback.Factory.Create<RadzenSplitButtonItem>(this, _ => onExcelExport()));
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(splitContent =>
        {
            splitContent.OpenComponent<RadzenSplitButtonItem>(16);
            splitContent.AddComponentParameter(17, "Text", "Excel-Export");
            splitContent.CloseComponent();
        }));
        builder.CloseComponent();

        // The button renders only for users in the MeasuresWrite role. Other users see nothing
        // here, although they may still tick checkboxes.
        builder.OpenComponent<AuthorizeView>(18);
        builder.AddComponentParameter(19, "Roles", "MeasuresWrite");
        builder.AddAttribute(20, "ChildContent", (RenderFragment<AuthenticationState>)(context => authContent =>
        {
            authContent.OpenComponent<RadzenButton>(21);
            authContent.AddComponentParameter(22, "Icon", "add_circle_outline");
            authContent.AddComponentParameter(23, "Style", "margin-left: 10px");
            authContent.AddComponentParameter(24, "Text", "Neue Maßnahme");
            // Enumerable.All is true for an empty list, so the button is disabled both when
            // nothing is ticked and when no defects are loaded. For example, with 5 rows and one
            // ticked, All returns false and the button is enabled.
            authContent.AddComponentParameter(25, "Disabled", items.All(x => !x.Selected));
            authContent.AddComponentParameter(26, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onInsertAction));
            authContent.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // Content
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "row jalrevio-content");
        // SpinLoader shows its spinner while the inherited IsLoading flag is set and renders the
        // grid template otherwise. The grid therefore appears only after loading ends.
        builder.OpenComponent<SpinLoader>(29);
        builder.AddComponentParameter(30, "Center", true);
        builder.AddComponentParameter(31, "IsLoading", IsLoading);
        builder.AddAttribute(32, "ContentTemplate", (RenderFragment)(content =>
        {
            content.OpenComponent<RadzenDataGrid<DefectDTO>>(33);
            // The grid receives the same list instance that handlers read, so selection changes
            // made through checkboxes are seen directly by onInsertAction.
            content.AddComponentParameter(34, "Data", (IEnumerable<DefectDTO>)items);
            content.AddComponentParameter(35, "AllowPaging", true);
            content.AddComponentParameter(36, "PageSize", 30);
            // Single expand mode lets only one row show its details template at a time.
            content.AddComponentParameter(37, "ExpandMode", DataGridExpandMode.Single);
            content.AddComponentParameter(38, "AllowSorting", true);
            content.AddComponentParameter(39, "AllowFiltering", true);
            content.AddComponentParameter(40, "FilterMode", FilterMode.SimpleWithMenu);
            content.AddComponentParameter(41, "Responsive", false);
            content.AddComponentParameter(42, "Style", "height: 95%; width: 100%");
            content.AddComponentParameter(43, "EmptyText", "Keine Daten vorhanden");
            content.AddComponentParameter(44, "FilterText", "Suchen...");
            content.AddComponentParameter(45, "StartsWithText", "beginnt mit");
            content.AddComponentParameter(46, "EndsWithText", "endet auf");
            content.AddComponentParameter(47, "ContainsText", "enthält");
            content.AddComponentParameter(48, "EqualsText", "ist gleich");
            content.AddComponentParameter(49, "NotEqualsText", "ist ungleich");
            content.AddComponentParameter(50, "GreaterThanText", "ist größer");
            content.AddComponentParameter(51, "GreaterThanOrEqualsText", "ist größer oder gleich");
            content.AddComponentParameter(52, "LessThanText", "ist kleiner");
            content.AddComponentParameter(53, "LessThanOrEqualsText", "ist kleiner oder gleich");
            content.AddComponentParameter(54, "AndOperatorText", "und");
            content.AddComponentParameter(55, "OrOperatorText", "oder");
            content.AddComponentParameter(56, "ClearFilterText", "Zurücksetzen");
            content.AddComponentParameter(57, "ApplyFilterText", "Anwenden");

            // Row details
            content.AddAttribute(58, "Template", (RenderFragment<DefectDTO>)(defect => details =>
            {
                details.OpenElement(59, "div");
                details.AddAttribute(60, "class", "container jalrevio-details");
                details.OpenElement(61, "div");
                details.AddAttribute(62, "class", "row");
                details.OpenElement(63, "div");
                details.AddAttribute(64, "class", "col");
                details.OpenElement(65, "div");
                details.AddAttribute(66, "class", "row");
                details.OpenComponent<RadzenAccordion>(67);
                details.AddAttribute(68, "Items", (RenderFragment)(accordion =>
                {
                    // General
                    accordion.OpenComponent<RadzenAccordionItem>(69);
                    accordion.AddComponentParameter(70, "Text", "Allgemein");
                    // The General section's open state is read from and written back to the
                    // inherited IsDetailExpanded and SetDetailExpanded pair per defect. Because
                    // that state lives outside the accordion, it survives re-renders of the row
                    // details.
                    accordion.AddComponentParameter(71, "Selected", IsDetailExpanded(defect));
                    accordion.AddComponentParameter(72, "SelectedChanged", EventCallback.Factory.Create<bool>(this, v => SetDetailExpanded(defect, v)));
                    accordion.AddAttribute(73, "ChildContent", (RenderFragment)(general =>
                    {
                        general.OpenElement(74, "div");
                        general.AddAttribute(75, "class", "row mb-1");
                        general.AddMarkupContent(76, "<div class=\"col-sm-3 jalrevio-label\">Frage</div>");
                        general.OpenElement(77, "div");
                        general.AddAttribute(78, "class", "col-sm-9");
                        general.AddContent(79, defect.CheckpointText);
                        general.CloseElement();
                        general.CloseElement();

                        general.OpenElement(80, "div");
                        general.AddAttribute(81, "class", "row mb-1");
                        general.AddMarkupContent(82, "<div class=\"col-sm-3 jalrevio-label\">Feststellung aus GBU</div>");
                        // Notes, the action proposal and the measure description use pre elements,
                        // so line breaks in the stored text are kept as written.
                        general.OpenElement(83, "pre");
                        general.AddAttribute(84, "class", "col-sm-9");
                        general.AddContent(85, defect.CheckpointNotes);
                        general.CloseElement();
                        general.CloseElement();

                        general.OpenElement(86, "div");
                        general.AddAttribute(87, "class", "row mb-1");
                        general.AddMarkupContent(88, "<div class=\"col-sm-3 jalrevio-label\">Gefährdung</div>");
                        general.OpenElement(89, "div");
                        general.AddAttribute(90, "class", "col-sm-9");
                        general.AddContent(91, defect.CheckpointHazard);
                        general.CloseElement();
                        general.CloseElement();

                        general.OpenElement(92, "div");
                        general.AddAttribute(93, "class", "row mb-1");
                        general.AddMarkupContent(94, "<div class=\"col-sm-3 jalrevio-label\">Maßnahmen-Vorschlag</div>");
                        general.OpenElement(95, "pre");
                        general.AddAttribute(96, "class", "col-sm-9");
                        general.AddContent(97, defect.CheckpointAction);
                        general.CloseElement();
                        general.CloseElement();

                        general.OpenElement(98, "div");
                        general.AddAttribute(99, "class", "row mb-1");
                        general.AddMarkupContent(100, "<div class=\"col-sm-3 jalrevio-label\">Rechtsgrundlage</div>");
                        general.OpenElement(101, "div");
                        general.AddAttribute(102, "class", "col-sm-9");
                        general.AddContent(103, defect.CheckpointLegal);
                        // The separator is always emitted, so a defect with only the first legal
                        // reference shows it followed by " / ".
                        general.AddContent(104, " / ");
                        general.AddContent(105, defect.CheckpointLegal2);
                        general.CloseElement();
                        general.CloseElement();
                    }));
                    accordion.CloseComponent();

                    // Measure
                    accordion.OpenComponent<RadzenAccordionItem>(106);
                    accordion.AddComponentParameter(107, "Text", "Maßnahme");
                    accordion.AddAttribute(108, "ChildContent", (RenderFragment)(measure =>
                    {
                        // The measure fields are shown only when a measure is linked. Without one,
                        // the section shows a fixed notice rather than empty rows.
                        if (defect.MeasureId.HasValue)
                        {
                            measure.OpenElement(109, "div");
                            measure.AddAttribute(110, "class", "row");
                            measure.AddMarkupContent(111, "<div class=\"col-sm-3 jalrevio-label\">Maßnahmen-Nr.</div>");
                            measure.OpenElement(112, "div");
                            measure.AddAttribute(113, "class", "col-sm-9");
                            measure.OpenComponent<AuthorizeView>(114);
                            // AuthorizeView takes a comma-separated role list, and a user in
                            // either MeasuresRead or MeasuresWrite gets the link. Other users see
                            // only the plain measure number.
                            measure.AddComponentParameter(115, "Roles", string.Join(',', ["MeasuresRead", "MeasuresWrite"]));
                            measure.AddAttribute(116, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
                            {
                                authorized.OpenElement(117, "a");
                                // MeasureId is known to have a value inside this branch, so the
                                // href always ends in a concrete id.
                                authorized.AddAttribute(118, "href", "measures/edit/" + defect.MeasureId.ToString());
                                authorized.AddContent(119, defect.MeasureNo);
                                authorized.CloseElement();
                            }));
                            measure.AddAttribute(120, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
                            {
                                notAuthorized.AddContent(121, defect.MeasureNo);
                            }));
                            measure.CloseComponent();
                            measure.CloseElement();
                            measure.CloseElement();

                            measure.OpenElement(122, "div");
                            measure.AddAttribute(123, "class", "row");
                            measure.AddMarkupContent(124, "<div class=\"col-sm-3 jalrevio-label\">Status</div>");
                            measure.OpenElement(125, "div");
                            measure.AddAttribute(126, "class", "col-sm-9");
                            measure.AddContent(127, defect.MeasureState);
                            measure.CloseElement();
                            measure.CloseElement();

                            measure.OpenElement(128, "div");
                            measure.AddAttribute(129, "class", "row");
                            measure.AddMarkupContent(130, "<div class=\"col-sm-3 jalrevio-label\">Plantermin</div>");
                            measure.OpenElement(131, "div");
                            measure.AddAttribute(132, "class", "col-sm-9");
                            // The null-conditional call yields null when no target date is set,
                            // and the cell then stays empty. Otherwise the date uses the current
                            // culture's short date pattern.
                            measure.AddContent(133, defect.MeasureTargetDate?.ToShortDateString());
                            measure.CloseElement();
                            measure.CloseElement();

                            measure.OpenElement(134, "div");
                            measure.AddAttribute(135, "class", "row");
                            measure.AddMarkupContent(136, "<div class=\"col-sm-3 jalrevio-label\">Auftraggebend</div>");
                            measure.OpenElement(137, "div");
                            measure.AddAttribute(138, "class", "col-sm-9");
                            measure.AddContent(139, defect.MeasureResponsibleDescription);
                            measure.CloseElement();
                            measure.CloseElement();

                            measure.OpenElement(140, "div");
                            measure.AddAttribute(141, "class", "row");
                            measure.AddMarkupContent(142, "<div class=\"col-sm-3 jalrevio-label\">Maßnahmen-Beschreibung</div>");
                            measure.OpenElement(143, "pre");
                            measure.AddAttribute(144, "class", "col-sm-9");
                            measure.AddContent(145, defect.MeasureMeasurement);
                            measure.CloseElement();
                            measure.CloseElement();
                        }
                        else
                        {
                            measure.AddMarkupContent(146, "<div class=\"row\"><div class=\"col\">Keine Maßnahme zugeordnet</div></div>");
                        }
                    }));
                    accordion.CloseComponent();

                    // Attachments
                    if (defect.DefectsFileEntries.Count > 0)
                    {
                        accordion.OpenComponent<RadzenAccordionItem>(147);
                        accordion.AddComponentParameter(148, "Text", "Dateianhänge");
                        accordion.AddAttribute(149, "ChildContent", (RenderFragment)(attachments =>
                        {
                            attachments.OpenComponent<AttachmentsIndexList>(150);
                            // The join entries are projected to their FileEntry and copied into a
                            // new list on every render, which is what the ICollection parameter
                            // receives. The view and download callbacks are bound to this page, so
                            // both handlers run here.
                            attachments.AddComponentParameter(151, "Attachments", (ICollection<FileEntry>)defect.DefectsFileEntries.Select(x => x.FileEntry).ToList());
                            attachments.AddComponentParameter(152, "OnViewAttachment", EventCallback.Factory.Create<FileEntry>(this, onViewAttachment));
                            attachments.AddComponentParameter(153, "OnDownloadAttachment", EventCallback.Factory.Create<FileEntry>(this, onDownloadAttachment));
                            attachments.CloseComponent();
                        }));
                        accordion.CloseComponent();
                    }
                }));
                details.CloseComponent();
                details.CloseElement();
                details.CloseElement();
                details.CloseElement();
                details.CloseElement();
            }));

            // Columns
            content.AddAttribute(154, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<RadzenDataGridColumn<DefectDTO>>(155);
                // Sorting and filtering use StateDescription, while the cell template renders
                // State itself. What users filter on can therefore differ from what they see.
                columns.AddComponentParameter(156, "Property", "StateDescription");
                columns.AddComponentParameter(157, "Title", "Status");
                columns.AddComponentParameter(158, "Width", "6.5rem");
                columns.AddAttribute(159, "Template", (RenderFragment<DefectDTO>)(data => cell =>
                {
                    // Only defects in the New state get a selection checkbox. This limits what can
                    // be ticked through the grid to defects in that state.
                    if (data.State == DefectState.New)
                    {
                        cell.OpenComponent<RadzenCheckBox<bool>>(160);
                        cell.AddComponentParameter(161, "Value", data.Selected);
                        // The callback is created with this page as receiver, so after Selected
                        // changes the page re-renders. That re-render updates the Disabled state
                        // of the "Neue Maßnahme" button.
                        cell.AddComponentParameter(162, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => data.Selected = value));
                        // ValueExpression points at the same Selected property so that Radzen's
                        // two-way binding can identify the field being edited.
                        cell.AddComponentParameter(163, "ValueExpression", (Expression<Func<bool>>)(() => data.Selected));
                        cell.CloseComponent();
                        cell.AddContent(164, data.State);
                    }
                    else
                    {
                        cell.AddContent(165, data.State);
                    }
                }));
                columns.CloseComponent();

                columns.OpenComponent<RadzenDataGridColumn<DefectDTO>>(166);
                columns.AddComponentParameter(167, "Property", "No");
                columns.AddComponentParameter(168, "Title", "Nr");
                columns.AddComponentParameter(169, "Width", "6rem");
                columns.CloseComponent();

                columns.OpenComponent<RadzenDataGridColumn<DefectDTO>>(170);
                columns.AddComponentParameter(171, "Property", "DefectDescription");
                columns.AddComponentParameter(172, "Title", "Anforderung");
                columns.CloseComponent();

                columns.OpenComponent<RadzenDataGridColumn<DefectDTO>>(173);
                columns.AddComponentParameter(174, "Property", "ChecklistNo");
                columns.AddComponentParameter(175, "Title", "Begeh.");
                columns.AddComponentParameter(176, "Width", "6rem");
                columns.AddAttribute(177, "Template", (RenderFragment<DefectDTO>)(data => cell =>
                {
                    cell.OpenComponent<AuthorizeView>(178);
                    // Users in either checklist role get a link to the checklist work page for the
                    // defect's ChecklistId. Everyone else sees only the checklist number.
                    cell.AddComponentParameter(179, "Roles", string.Join(',', ["ChecklistsRead", "ChecklistsWrite"]));
                    cell.AddAttribute(180, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
                    {
                        authorized.OpenElement(181, "a");
                        authorized.AddAttribute(182, "href", "checklists/work/" + data.ChecklistId.ToString());
                        authorized.AddContent(183, data.ChecklistNo);
                        authorized.CloseElement();
                    }));
                    cell.AddAttribute(184, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
                    {
                        notAuthorized.AddContent(185, data.ChecklistNo);
                    }));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<RadzenDataGridColumn<DefectDTO>>(186);
                columns.AddComponentParameter(187, "Property", "SubdivisionDescription");
                columns.AddComponentParameter(188, "Title", "Teilbegeh.");
                columns.AddComponentParameter(189, "Width", "10rem");
                columns.CloseComponent();

                columns.OpenComponent<RadzenDataGridColumn<DefectDTO>>(190);
                columns.AddComponentParameter(191, "Property", "TesteeDescription");
                columns.AddComponentParameter(192, "Title", "Objekt");
                columns.AddComponentParameter(193, "Width", "10rem");
                columns.CloseComponent();

                columns.OpenComponent<RadzenDataGridColumn<DefectDTO>>(194);
                columns.AddComponentParameter(195, "Property", "CheckpointLastEdit");
                columns.AddComponentParameter(196, "Title", "Datum");
                columns.AddComponentParameter(197, "Width", "6rem");
                columns.AddAttribute(198, "Template", (RenderFragment<DefectDTO>)(data => cell =>
                {
                    // The "d" format gives the current culture's short date. A null value formats
                    // as empty text.
                    cell.AddContent(199, string.Format("{0:d}", data.CheckpointLastEdit));
                }));
                columns.CloseComponent();
            }));
            // After each render the grid instance is stored in the inherited Grid property, making
            // it reachable from code outside this render tree.
            content.AddComponentReferenceCapture(200, grid => Grid = (RadzenDataGrid<DefectDTO>)grid);
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }
}
