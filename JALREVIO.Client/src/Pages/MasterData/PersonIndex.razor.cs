/*
 * Shows all persons in a pageable, sortable, filterable Radzen grid whose rows expand into a
 * detail panel, and lets users with the MasterdataWrite role add, edit or delete entries.
 * OnInitializedAsync fills the items list from the persons repository, and BuildRenderTree hands
 * that list to the grid, with renderColumns supplying the columns and renderDetails the expanded
 * row. Adding and editing only navigate to other routes. Deleting asks for confirmation, removes
 * the person through the repository and from items, then reloads the grid through the captured
 * Grid reference. IsLoading is set around the delete and feeds the spinner that wraps the grid.
 */
using BlazorPro.Spinkit;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.MasterData
{
    /// <summary>
    /// Reaching the page depends on these attributes, while the New, Edit and Delete buttons are
    /// rendered only inside AuthorizeView blocks limited to MasterdataWrite, so a user without that
    /// role sees the list and details but no write controls.
    /// </summary>
    [Authorize]
    [AuthorizeRoles(new[] { "MasterdataRead", "MasterdataWrite" })]
    [Route("/persons")]
    public class PersonIndex : BasePageComponent
    {
        #region ... Component Parameter ................................................

        // Filled from an ancestor's CascadingValue named MessageBox; every handler below calls it
        // without a null check, both for error messages and for the delete confirmation, so the
        // page relies on that cascade being present.
        [CascadingParameter(Name = "MessageBox")]
        protected IMessageBox MessageBox
        {
            get => _messageBox;
            set => _messageBox = value;
        }

        #endregion

        #region ... Interface Blazor-Lifecycle-Methods ...................................

        // Runs once on first initialization; Blazor renders as soon as the awaited load yields, so
        // until the repository answers the grid shows the empty list from the field initializer.
        protected override async Task OnInitializedAsync()
        {
            // The load runs inside the inherited ModalTaskWithErrorMessage, which is also given
            // the German text saying the persons could not be loaded.
            await ModalTaskWithErrorMessage(async () =>
            {
                items = await repo.GetAll();
            }, "Die Personen konnten nicht geladen werden.");
        }

        #endregion

        #region ... Injected components ..................................................

        [Inject] private NavigationManager nav { get; set; }

        [Inject] private IPersonsRepo repo { get; set; }

        #endregion

        #region ... privates Members .....................................................

        // The same list object is passed to the grid as Data, so a delete removes the entry here
        // in place and reloads the grid instead of fetching everything again.
        private List<Person> items = [];

        #endregion

        #region ... Event handling .......................................................

        // Only navigates to the create route; the catch turns an exception thrown by navigation
        // into a generic error box and discards the exception.
        private async Task onInsertRow()
        {
            try
            {
                nav.NavigateTo("persons/create");
            }
            catch (Exception ex)
            {
                await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
            }
        }

        // Builds the edit route from the person's Id, for example Id 42 gives persons/edit/42,
        // which the edit page reads as its route parameter.
        private async Task onEditRow(Person item)
        {
            try
            {
                nav.NavigateTo($"persons/edit/{item.Id}");
            }
            catch (Exception ex)
            {
                await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
            }
        }

        // Order matters here: confirm first, then delete on the server, and only after that change
        // the local list and the grid.
        private async Task onDeleteRow(Person item)
        {
            try
            {
                var result = await MessageBox.Confirm(
                    $"Wollen Sie die Person \"{item.Description}\" wirklich löschen?", "Löschen bestätigen",
                    new() { OkButtonText = "Ja", CancelButtonText = "Nein" });

                // Only an explicit true continues; any other answer leaves both the server data
                // and the list unchanged.
                if (result == true)
                {
                    IsLoading = true;
                    // If the repository call throws, control jumps to the catch before the list is
                    // touched, so the row stays visible and only the spinner flag is reset there.
                    await repo.Delete(item.Id);
                    // item is the instance the row template received from items, so Remove finds
                    // and drops that exact entry.
                    items.Remove(item);
                    // Reload makes the grid read its Data again after the in-place change to the
                    // list.
                    await Grid.Reload();
                    IsLoading = false;
                }
            }
            catch (Exception ex)
            {
                await MessageBox.Show("Die Person konnte nicht gelöscht werden.", "Fehler");
                IsLoading = false;
            }
        }

        #endregion

        #region ... Rendering ............................................................

        // Builds the markup by hand: a title row with back button, heading and, for writers, a New
        // button, then a content row where a SpinLoader wraps the grid. The sequence numbers are
        // fixed literals so Blazor's diffing can match frames between renders; each one must stay
        // constant for its call site.
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container d-sm-flex flex-column");

            // Title bar
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row jalrevio-title");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-sm-flex");
            builder.OpenComponent<RadzenButton>(6);
            builder.AddComponentParameter(7, "Icon", "arrow_back");
            // The back arrow calls the inherited OnBack.
            builder.AddComponentParameter(8, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnBack));
            builder.CloseComponent();
            builder.AddMarkupContent(10, "<h3 class=\"mb-0 ms-2\">Personen</h3>");
            builder.CloseElement();
            builder.OpenComponent<AuthorizeView>(12);
            builder.AddComponentParameter(13, "Roles", "MasterdataWrite");
            // The AuthenticationState context is not used; the fragment only emits the New button
            // wired to onInsertRow.
            builder.AddComponentParameter(14, "ChildContent", (RenderFragment<AuthenticationState>)(context => toolbar =>
            {
                toolbar.OpenComponent<RadzenButton>(15);
                toolbar.AddComponentParameter(16, "Icon", "add_circle_outline");
                toolbar.AddComponentParameter(17, "Style", "margin-left: 10px");
                toolbar.AddComponentParameter(18, "Text", "Neu");
                toolbar.AddComponentParameter(19, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onInsertRow));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // Content
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "row jalrevio-content");
            builder.OpenComponent<SpinLoader>(23);
            builder.AddComponentParameter(24, "Center", true);
            // IsLoading is read on every render, so setting it in onDeleteRow takes effect on the
            // next render.
            builder.AddComponentParameter(25, "IsLoading", IsLoading);
            builder.AddComponentParameter(26, "ContentTemplate", (RenderFragment)(content =>
            {
                content.OpenComponent<RadzenDataGrid<Person>>(27);
                // The cast gives the Data parameter the IEnumerable<Person> type the grid expects;
                // the grid still reads the items list itself.
                content.AddComponentParameter(28, "Data", (IEnumerable<Person>)items);
                content.AddComponentParameter(29, "AllowPaging", true);
                content.AddComponentParameter(30, "PageSize", 30);
                // Single expand mode allows only one row's detail panel to be open at a time.
                content.AddComponentParameter(31, "ExpandMode", DataGridExpandMode.Single);
                content.AddComponentParameter(32, "AllowSorting", true);
                content.AddComponentParameter(33, "AllowFiltering", true);
                content.AddComponentParameter(34, "FilterMode", FilterMode.SimpleWithMenu);
                content.AddComponentParameter(35, "Responsive", false);
                content.AddComponentParameter(36, "Style", "height: 95%");
                // These texts and the filter operator labels below put the grid's built-in
                // messages and filter menu into German.
                content.AddComponentParameter(37, "EmptyText", "Keine Daten vorhanden");
                content.AddComponentParameter(38, "FilterText", "Suchen...");
                content.AddComponentParameter(39, "StartsWithText", "beginnt mit");
                content.AddComponentParameter(40, "EndsWithText", "endet auf");
                content.AddComponentParameter(41, "ContainsText", "enthält");
                content.AddComponentParameter(42, "EqualsText", "ist gleich");
                content.AddComponentParameter(43, "NotEqualsText", "ist ungleich");
                content.AddComponentParameter(44, "GreaterThanText", "ist größer");
                content.AddComponentParameter(45, "GreaterThanOrEqualsText", "ist größer oder gleich");
                content.AddComponentParameter(46, "LessThanText", "ist kleiner");
                content.AddComponentParameter(47, "LessThanOrEqualsText", "ist kleiner oder gleich");
                content.AddComponentParameter(48, "AndOperatorText", "und");
                content.AddComponentParameter(49, "OrOperatorText", "oder");
                content.AddComponentParameter(50, "ClearFilterText", "Zurücksetzen");
                content.AddComponentParameter(51, "ApplyFilterText", "Anwenden");
                // The row template receives the row's Person and delegates the expanded panel to
                // renderDetails.
                content.AddComponentParameter(52, "Template", (RenderFragment<Person>)(person => details => renderDetails(details, person)));
                // The columns fragment starts at sequence 122 and its frames use 123 to 144, which
                // is why the reference capture below uses 145.
                content.AddComponentParameter(122, "Columns", (RenderFragment)renderColumns);
                // Keeps the rendered grid instance in the inherited Grid member so onDeleteRow can
                // call Reload on it.
                content.AddComponentReferenceCapture(145, value => Grid = (RadzenDataGrid<Person>)value);
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        // Renders one expanded row: an accordion with the person's fields on the left and, for
        // writers, Edit and Delete buttons on the right. Its sequence numbers 53 to 121 continue
        // after the grid's parameters.
        private void renderDetails(RenderTreeBuilder details, Person person)
        {
            details.OpenElement(53, "div");
            details.AddAttribute(54, "class", "container jalrevio-details");
            details.OpenElement(55, "div");
            details.AddAttribute(56, "class", "row");

            details.OpenElement(57, "div");
            details.AddAttribute(58, "class", "col-sm-10");
            details.OpenElement(59, "div");
            details.AddAttribute(60, "class", "row");
            details.OpenComponent<RadzenAccordion>(61);
            details.AddComponentParameter(62, "Items", (RenderFragment)(accordion =>
            {
                accordion.OpenComponent<RadzenAccordionItem>(63);
                accordion.AddComponentParameter(64, "Text", "Allgemein");
                // The open state of the General section is read through the inherited
                // IsDetailExpanded for this person and written back by SetDetailExpanded below, so
                // each render passes the stored state instead of a fixed value.
                accordion.AddComponentParameter(65, "Selected", IsDetailExpanded(person));
                accordion.AddComponentParameter(66, "SelectedChanged", EventCallback.Factory.Create<bool>(this, (bool expanded) => SetDetailExpanded(person, expanded)));
                accordion.AddComponentParameter(67, "ChildContent", (RenderFragment)(fields =>
                {
                    fields.OpenElement(68, "div");
                    fields.AddAttribute(69, "class", "row");
                    fields.AddMarkupContent(70, "<div class=\"col-sm-3 jalrevio-label\">Bezeichnung</div>   ");
                    fields.OpenElement(71, "div");
                    fields.AddAttribute(72, "class", "col-sm-9");
                    fields.AddContent(73, person.Description);
                    fields.CloseElement();
                    fields.CloseElement();

                    fields.OpenElement(75, "div");
                    fields.AddAttribute(76, "class", "row");
                    fields.AddMarkupContent(77, "<div class=\"col-sm-3 jalrevio-label\">Bereich</div>       ");
                    fields.OpenElement(78, "div");
                    fields.AddAttribute(79, "class", "col-sm-9");
                    // The null-conditional makes a person without a department show an empty cell
                    // rather than throw.
                    fields.AddContent(80, person.Department?.Description);
                    fields.CloseElement();
                    fields.CloseElement();

                    fields.OpenElement(82, "div");
                    fields.AddAttribute(83, "class", "row");
                    fields.AddMarkupContent(84, "<div class=\"col-sm-3 jalrevio-label\">E-Mail</div>        ");
                    fields.OpenElement(85, "div");
                    fields.AddAttribute(86, "class", "col-sm-9");
                    // The email error icon is rendered in front of the address, driven by
                    // LastEmailError, the same way as in the grid's email column.
                    fields.OpenComponent<EmailErrorIcon>(87);
                    fields.AddComponentParameter(88, "Error", person.LastEmailError);
                    fields.CloseComponent();
                    fields.AddContent(89, person.Email);
                    fields.CloseElement();
                    fields.CloseElement();

                    fields.OpenElement(91, "div");
                    fields.AddAttribute(92, "class", "row");
                    fields.AddMarkupContent(93, "<div class=\"col-sm-3 jalrevio-label\">Standard-Funktion</div>");
                    fields.OpenElement(94, "div");
                    fields.AddAttribute(95, "class", "col-sm-9");
                    // As with the department, a missing primary role leaves the field empty.
                    fields.AddContent(96, person.PrimaryRole?.Description);
                    fields.CloseElement();
                    fields.CloseElement();

                    fields.OpenElement(98, "div");
                    fields.AddAttribute(99, "class", "row");
                    // A pre element keeps the remark's line breaks and spacing as entered.
                    fields.OpenElement(100, "pre");
                    fields.AddAttribute(101, "class", "col mt-1");
                    fields.AddContent(102, person.Remark);
                    fields.CloseElement();
                    fields.CloseElement();
                }));
                accordion.CloseComponent();
            }));
            details.CloseComponent();
            details.CloseElement();
            details.CloseElement();

            details.OpenElement(104, "div");
            details.AddAttribute(105, "class", "col-sm-2 pe-0 d-grid gap-2 align-content-start");
            details.OpenComponent<AuthorizeView>(106);
            details.AddComponentParameter(107, "Roles", "MasterdataWrite");
            // The buttons sit in their own narrow column and appear only for the MasterdataWrite
            // role; the AuthenticationState context is ignored.
            details.AddComponentParameter(108, "ChildContent", (RenderFragment<AuthenticationState>)(context => buttons =>
            {
                buttons.OpenComponent<RadzenButton>(109);
                buttons.AddComponentParameter(110, "Text", "Ändern");
                buttons.AddComponentParameter(111, "ButtonStyle", ButtonStyle.Base);
                buttons.AddComponentParameter(112, "Shade", Shade.Dark);
                buttons.AddComponentParameter(113, "Size", ButtonSize.Small);
                // Each lambda captures this row's person, so the button edits or deletes exactly
                // the entry whose panel it belongs to.
                buttons.AddComponentParameter(114, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => onEditRow(person)));
                buttons.CloseComponent();

                buttons.OpenComponent<RadzenButton>(116);
                buttons.AddComponentParameter(117, "Text", "Löschen");
                buttons.AddComponentParameter(118, "ButtonStyle", ButtonStyle.Base);
                buttons.AddComponentParameter(119, "Shade", Shade.Dark);
                buttons.AddComponentParameter(120, "Size", ButtonSize.Small);
                buttons.AddComponentParameter(121, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => onDeleteRow(person)));
                buttons.CloseComponent();
            }));
            details.CloseComponent();
            details.CloseElement();

            details.CloseElement();
            details.CloseElement();
        }

        // Defines four columns; Property values are string paths the grid resolves on each Person,
        // and they drive sorting and filtering for that column.
        private void renderColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<RadzenDataGridColumn<Person>>(123);
            columns.AddComponentParameter(124, "Property", "Lastname");
            columns.AddComponentParameter(125, "Title", "Nachname");
            columns.CloseComponent();

            columns.OpenComponent<RadzenDataGridColumn<Person>>(127);
            columns.AddComponentParameter(128, "Property", "Firstname");
            columns.AddComponentParameter(129, "Title", "Vorname");
            columns.AddComponentParameter(130, "Width", "12rem");
            columns.CloseComponent();

            columns.OpenComponent<RadzenDataGridColumn<Person>>(132);
            // A dotted path reaches into the related Department, so sorting and filtering work on
            // the department's description.
            columns.AddComponentParameter(133, "Property", "Department.Description");
            columns.AddComponentParameter(134, "Title", "Bereich");
            columns.AddComponentParameter(135, "Width", "16rem");
            columns.CloseComponent();

            columns.OpenComponent<RadzenDataGridColumn<Person>>(137);
            columns.AddComponentParameter(138, "Property", "Email");
            columns.AddComponentParameter(139, "Title", "E-Mail");
            columns.AddComponentParameter(140, "Width", "16rem");
            // The template replaces the plain value with the error icon followed by the address,
            // while Property still supplies the value for sorting and filtering.
            columns.AddComponentParameter(141, "Template", (RenderFragment<Person>)(item => cell =>
            {
                cell.OpenComponent<EmailErrorIcon>(142);
                cell.AddComponentParameter(143, "Error", item.LastEmailError);
                cell.CloseComponent();
                cell.AddContent(144, item.Email);
            }));
            columns.CloseComponent();
        }

        #endregion
    }
}
