/*
 * Lists all Subdivision entries in a pageable, sortable and filterable Radzen grid and offers
 * create, edit and delete actions for them. On initialization the entries are fetched once from
 * ISubdivisionsRepo into items, which the grid renders. Create and edit only navigate to other
 * routes, while delete confirms with the user, calls the repository, and then removes the row
 * locally. The insert button and the per-row edit and delete buttons sit inside AuthorizeView
 * blocks for the MasterdataWrite role. Each grid row expands into a details area built from an
 * accordion, and its open state is read and written through the inherited IsDetailExpanded and
 * SetDetailExpanded.
 */
using BlazorPro.Spinkit;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.MasterData;

/// <summary>
/// Requires an authenticated user, passes the two role names MasterdataRead and MasterdataWrite to
/// AuthorizeRoles, and maps the page to /subdivisions.
/// </summary>
[Microsoft.AspNetCore.Authorization.Authorize]
[AuthorizeRoles("MasterdataRead", "MasterdataWrite")]
[Route("/subdivisions")]
/// <summary>
/// Page for subdivision entries (list and CRUD).
/// </summary>
public class SubdivisionIndex : BasePageComponent
{
    [Inject]
    private NavigationManager nav { get; set; }

    [Inject]
    private ISubdivisionsRepo repo { get; set; }

    /// <summary>
    /// The cascading message box is stored in the inherited _messageBox field rather than in its
    /// own backing field, so base class members read the same instance.
    /// </summary>
    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox MessageBox
    {
        get => _messageBox;
        set => _messageBox = value;
    }

    /// <summary>
    /// Starts as an empty list so the grid can render before loading finishes; OnInitializedAsync
    /// then replaces it with the list returned by GetAll.
    /// </summary>
    private List<Subdivision> items = new();

    protected override async Task OnInitializedAsync()
    {
        // The load runs inside the inherited ModalTaskWithErrorMessage, which is given the German
        // message to use if loading fails.
        await ModalTaskWithErrorMessage(async () => items = await repo.GetAll(), "Die Einträge konnten nicht geladen werden.");
    }

    /// <summary>
    /// Navigates to the create subdivision entry page.
    /// </summary>
    private async Task onInsertRow()
    {
        try
        {
            // The relative URI is resolved against the app's base URI, giving a path such as
            // /subdivisions/create when the app runs at the root.
            nav.NavigateTo("subdivisions/create");
        }
        catch (Exception)
        {
            await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
        }
    }

    /// <summary>
    /// Navigates to the edit subdivision entry page.
    /// </summary>
    private async Task onEditRow(Subdivision item)
    {
        try
        {
            // For a row with Id 7 this navigates to subdivisions/edit/7.
            nav.NavigateTo($"subdivisions/edit/{item.Id}");
        }
        catch (Exception)
        {
            await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
        }
    }

    /// <summary>
    /// Deletes the selected subdivision entry after confirmation.
    /// </summary>
    private async Task onDeleteRow(Subdivision item)
    {
        try
        {
            // Only a result equal to true goes ahead; choosing "Nein" leaves both the server and
            // the grid unchanged.
            if (await MessageBox.Confirm("Wollen Sie den Eintrag \"" + item.Description + "\" wirklich löschen?", "Löschen bestätigen", new ConfirmOptions { OkButtonText = "Ja", CancelButtonText = "Nein" }) == true)
            {
                IsLoading = true;
                // The server delete comes first, so if it throws, the row stays in items and the
                // catch block reports the failure.
                await repo.Delete(item.Id);
                // Removes the exact instance that the row template handed in, and then Reload
                // makes the grid re-read the shortened list.
                items.Remove(item);
                await Grid.Reload();
                IsLoading = false;
            }
        }
        catch (Exception)
        {
            await MessageBox.Show("Der Eintrag konnte nicht gelöscht werden.", "Fehler");
            // Resets the loading flag here too, because an exception skips the reset inside the
            // try block.
            IsLoading = false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container d-sm-flex flex-column");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row jalrevio-title");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-sm-flex");
        builder.OpenComponent<RadzenButton>(6);
        builder.AddComponentParameter(7, "Icon", "arrow_back");
        // The back arrow calls the inherited OnBack handler.
        builder.AddComponentParameter(8, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnBack));
        builder.CloseComponent();
        builder.AddMarkupContent(10, "<h3 class=\"mb-0 ms-2\">Einträge für Teilbegehungen</h3>");
        builder.CloseElement();
        // The "Neu" button appears only for users in the MasterdataWrite role; the authentication
        // state passed to the fragment is not used.
        builder.OpenComponent<AuthorizeView>(12);
        builder.AddComponentParameter(13, "Roles", "MasterdataWrite");
        builder.AddAttribute(14, "ChildContent", (RenderFragment<AuthenticationState>)(context => content => buildInsertButton(content)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "row jalrevio-content");
        builder.OpenComponent<SpinLoader>(23);
        builder.AddComponentParameter(24, "Center", true);
        // Shows the spinner in place of the grid while the inherited IsLoading flag is set, for
        // example during a delete.
        builder.AddComponentParameter(25, "IsLoading", IsLoading);
        builder.AddAttribute(26, "ContentTemplate", (RenderFragment)buildGrid);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void buildInsertButton(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenButton>(15);
        builder.AddComponentParameter(16, "Icon", "add_circle_outline");
        builder.AddComponentParameter(17, "Style", "margin-left: 10px");
        builder.AddComponentParameter(18, "Text", "Neu");
        builder.AddComponentParameter(19, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onInsertRow));
        builder.CloseComponent();
    }

    private void buildGrid(RenderTreeBuilder builder)
    {
        // Sequence numbers jump from 52 to 93 because numbers 53 to 92 are used by the details
        // fragments built inside this component.
        builder.OpenComponent<RadzenDataGrid<Subdivision>>(27);
        builder.AddComponentParameter(28, "Data", items);
        builder.AddComponentParameter(29, "AllowPaging", true);
        builder.AddComponentParameter(30, "PageSize", 30);
        // Single expand mode keeps at most one row's details open at a time.
        builder.AddComponentParameter(31, "ExpandMode", DataGridExpandMode.Single);
        builder.AddComponentParameter(32, "AllowSorting", true);
        builder.AddComponentParameter(33, "AllowFiltering", true);
        builder.AddComponentParameter(34, "FilterMode", FilterMode.SimpleWithMenu);
        builder.AddComponentParameter(35, "Responsive", false);
        builder.AddComponentParameter(36, "Style", "height: 95%");
        builder.AddComponentParameter(37, "EmptyText", "Keine Daten vorhanden");
        builder.AddComponentParameter(38, "FilterText", "Suchen...");
        builder.AddComponentParameter(39, "StartsWithText", "beginnt mit");
        builder.AddComponentParameter(40, "EndsWithText", "endet auf");
        builder.AddComponentParameter(41, "ContainsText", "enthält");
        builder.AddComponentParameter(42, "EqualsText", "ist gleich");
        builder.AddComponentParameter(43, "NotEqualsText", "ist ungleich");
        builder.AddComponentParameter(44, "GreaterThanText", "ist größer");
        builder.AddComponentParameter(45, "GreaterThanOrEqualsText", "ist größer oder gleich");
        builder.AddComponentParameter(46, "LessThanText", "ist kleiner");
        builder.AddComponentParameter(47, "LessThanOrEqualsText", "ist kleiner oder gleich");
        builder.AddComponentParameter(48, "AndOperatorText", "und");
        builder.AddComponentParameter(49, "OrOperatorText", "oder");
        builder.AddComponentParameter(50, "ClearFilterText", "Zurücksetzen");
        builder.AddComponentParameter(51, "ApplyFilterText", "Anwenden");
        builder.AddAttribute(52, "Template", (RenderFragment<Subdivision>)(subdivision => details => buildDetails(details, subdivision)));
        builder.AddAttribute(93, "Columns", (RenderFragment)buildColumns);
        // Stores the grid in the inherited Grid property, which onDeleteRow uses to reload after a
        // removal.
        builder.AddComponentReferenceCapture(97, value => Grid = (RadzenDataGrid<Subdivision>)value);
        builder.CloseComponent();
    }

    private void buildDetails(RenderTreeBuilder builder, Subdivision subdivision)
    {
        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class", "container jalrevio-details");
        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "row");
        builder.OpenElement(57, "div");
        builder.AddAttribute(58, "class", "col-sm-10");
        builder.OpenElement(59, "div");
        builder.AddAttribute(60, "class", "row");
        builder.OpenComponent<RadzenAccordion>(61);
        // The lambda captures the row's subdivision, so each details area builds its accordion
        // from its own entry.
        builder.AddAttribute(62, "Items", (RenderFragment)(accordion => buildAccordionItem(accordion, subdivision)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(75, "div");
        builder.AddAttribute(76, "class", "col-sm-2 pe-0 d-grid gap-2 align-content-start");
        builder.OpenComponent<AuthorizeView>(77);
        builder.AddComponentParameter(78, "Roles", "MasterdataWrite");
        builder.AddAttribute(79, "ChildContent", (RenderFragment<AuthenticationState>)(context => buttons => buildRowButtons(buttons, subdivision)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void buildAccordionItem(RenderTreeBuilder builder, Subdivision subdivision)
    {
        builder.OpenComponent<RadzenAccordionItem>(63);
        builder.AddComponentParameter(64, "Text", "Allgemein");
        // The open state of each row's accordion is kept per subdivision through the inherited
        // IsDetailExpanded and SetDetailExpanded pair instead of a local field.
        builder.AddComponentParameter(65, "Selected", IsDetailExpanded(subdivision));
        builder.AddComponentParameter(66, "SelectedChanged", EventCallback.Factory.Create<bool>(this, v => { SetDetailExpanded(subdivision, v); }));
        builder.AddAttribute(67, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(68, "div");
            content.AddAttribute(69, "class", "row");
            content.AddMarkupContent(70, "<div class=\"col-sm-3 jalrevio-label\">Bezeichnung</div>   ");
            content.OpenElement(71, "div");
            content.AddAttribute(72, "class", "col-sm-9");
            content.AddContent(73, subdivision.Description);
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// These buttons are built only inside the MasterdataWrite AuthorizeView, so read-only users
    /// see the details without edit or delete buttons.
    /// </summary>
    private void buildRowButtons(RenderTreeBuilder builder, Subdivision subdivision)
    {
        builder.OpenComponent<RadzenButton>(80);
        builder.AddComponentParameter(81, "Text", "Ändern");
        builder.AddComponentParameter(82, "ButtonStyle", ButtonStyle.Base);
        builder.AddComponentParameter(83, "Shade", Shade.Light);
        builder.AddComponentParameter(84, "Size", ButtonSize.Small);
        // Each closure captures its own row's subdivision, so a click edits or deletes exactly
        // that entry.
        builder.AddComponentParameter(85, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => onEditRow(subdivision)));
        builder.CloseComponent();
        builder.OpenComponent<RadzenButton>(87);
        builder.AddComponentParameter(88, "Text", "Löschen");
        builder.AddComponentParameter(89, "ButtonStyle", ButtonStyle.Base);
        builder.AddComponentParameter(90, "Shade", Shade.Light);
        builder.AddComponentParameter(91, "Size", ButtonSize.Small);
        builder.AddComponentParameter(92, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => onDeleteRow(subdivision)));
        builder.CloseComponent();
    }

    private void buildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenDataGridColumn<Subdivision>>(94);
        // The property is named by a string, so it must match the name of Subdivision.Description;
        // sorting and filtering on this column go through that name.
        builder.AddComponentParameter(95, "Property", "Description");
        builder.AddComponentParameter(96, "Title", "Eintrag");
        builder.CloseComponent();
    }
}
