/*
 * Shows every member role in a paged, sortable and filterable grid, with a title bar holding a
 * back button and, for MasterdataWrite users, a button that opens the create page. The roles are
 * loaded once in OnInitializedAsync into items, which is both the grid's data and the list that
 * onDeleteRow changes. Each row expands to a detail panel showing the description and, for
 * writers, edit and delete buttons. Delete asks for confirmation, removes the role on the server
 * and then from items, and reloads the grid through the reference captured when the grid renders.
 */
using BlazorPro.Spinkit;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.MasterData;

/// <summary>
/// Page listing all member roles
/// </summary>
[Authorize]
[AuthorizeRoles("MasterdataRead", "MasterdataWrite")]
[Route("/memberroles")]
public class MemberRoleIndex : JALREVIO.Client.Helpers.BasePageComponent
{
  /// <summary>
  /// Injected Navigationmanager
  /// </summary>
  [Inject]
  private NavigationManager nav { get; set; } = null!;

  /// <summary>
  /// Injected Repository for MemberRoles
  /// </summary>
  [Inject]
  private IMemberRolesRepo repo { get; set; } = null!;

  /// <summary>
  /// Internal collection of items
  /// </summary>
  private List<MemberRole> items = [];

  /// <summary>
  /// Messagebox
  /// </summary>
  [CascadingParameter(Name = "MessageBox")]
  protected IMessageBox MessageBox { get; set; } = null!;

  /// <summary>
  /// Loads all MemberRoles
  /// </summary>
  protected override async Task OnInitializedAsync()
  {
    // If GetAll throws, the lambda's assignment never runs, so items stays the initial empty list
    // and the grid shows its empty text.
    await ModalTaskWithErrorMessage(async () => items = await repo.GetAll(), "Die Rollen konnten nicht geladen werden.");
  }

  /// <summary>
  /// Navigates to the MemberRoles/create page
  /// </summary>
  private async Task onInsertRow()
  {
    // NavigateTo takes a relative path, so it resolves against the app's base URI rather than the
    // current page URL.
    try
    {
      nav.NavigateTo($"memberroles/create");
    }
    catch (Exception)
    {
      await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
    }
  }

  /// <summary>
  /// Navigates to the MemberRoles/edit page
  /// </summary>
  /// <param name="item"></param>
  private async Task onEditRow(MemberRole item)
  {
    try
    {
      // The role's Id becomes the route segment that the edit page reads to find the role.
      nav.NavigateTo($"memberroles/edit/{item.Id}");
    }
    catch (Exception)
    {
      await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
    }
  }

  /// <summary>
  /// Deletes a MemberRole
  /// </summary>
  /// <param name="item"></param>
  private async Task onDeleteRow(MemberRole item)
  {
    try
    {
      // The description is shown in quotes so the user can tell which role the confirmation refers
      // to.
      var confirmationResult = await MessageBox.Confirm($"Wollen Sie die Rolle \"{item.Description}\" wirklich löschen?", "Löschen bestätigen", new ConfirmOptions() { OkButtonText = "Ja", CancelButtonText = "Nein" });
      // Only an explicit true goes on; a false or empty answer leaves the server and the list
      // untouched.
      if (confirmationResult == true)
      {
        // IsLoading feeds the SpinLoader's IsLoading parameter, which shows the spinner instead of
        // the grid while the delete runs.
        IsLoading = true;
        // The server delete runs first, so the row is removed locally only after it succeeds; if
        // it throws, the role stays in items.
        await repo.Delete(item.Id);
        items.Remove(item);
        // items is changed in place rather than replaced, so the grid is told to reload explicitly
        // to drop the removed row; Grid is set by the reference capture on the grid, which exists
        // whenever a delete button can be clicked.
        await ((RadzenDataGrid<MemberRole>)Grid).Reload();
        IsLoading = false;
      }
    }
    catch (Exception)
    {
      await MessageBox.Show("Die Rolle konnte nicht gelöscht werden.", "Fehler");
      // The spinner is cleared here too, because the exception skips the reset inside the try
      // block.
      IsLoading = false;
    }
  }

  /// <summary>
  /// Builds the page: title bar with back and new buttons and the grid of all roles with their details
  /// </summary>
  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    // Sequence numbers are fixed literals that keep rising through the nested fragments, so the
    // renderer can match elements between renders; they must not be computed or reused.
    builder.OpenElement(0, "div");
    builder.AddAttribute(1, "class", "container d-sm-flex flex-column");

    builder.OpenElement(2, "div");
    builder.AddAttribute(3, "class", "row jalrevio-title");
    builder.OpenElement(4, "div");
    builder.AddAttribute(5, "class", "d-sm-flex");
    // The back button calls the base class's OnBack.
    builder.OpenComponent<RadzenButton>(6);
    builder.AddComponentParameter(7, "Icon", "arrow_back");
    builder.AddComponentParameter(8, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnBack));
    builder.CloseComponent();
    builder.AddMarkupContent(9, "<h3 class=\"mb-0 ms-2\">Funktion im Arbeitsschutz</h3>");
    builder.CloseElement();
    // The page admits MasterdataRead users as well, but this AuthorizeView renders the New button
    // only for users in the MasterdataWrite role.
    builder.OpenComponent<AuthorizeView>(10);
    builder.AddComponentParameter(11, "Roles", "MasterdataWrite");
    builder.AddAttribute(12, "ChildContent", (RenderFragment<AuthenticationState>)(context => titleBuilder =>
    {
      titleBuilder.OpenComponent<RadzenButton>(13);
      titleBuilder.AddComponentParameter(14, "Icon", "add_circle_outline");
      titleBuilder.AddComponentParameter(15, "Style", "margin-left: 10px");
      titleBuilder.AddComponentParameter(16, "Text", "Neu");
      titleBuilder.AddComponentParameter(17, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onInsertRow));
      titleBuilder.CloseComponent();
    }));
    builder.CloseComponent();
    builder.CloseElement();

    builder.OpenElement(18, "div");
    builder.AddAttribute(19, "class", "row jalrevio-content");
    // While IsLoading is true the SpinLoader shows a centred spinner; otherwise it renders the
    // grid from ContentTemplate.
    builder.OpenComponent<SpinLoader>(20);
    builder.AddComponentParameter(21, "Center", true);
    builder.AddComponentParameter(22, "IsLoading", IsLoading);
    builder.AddAttribute(23, "ContentTemplate", (RenderFragment)(gridBuilder =>
    {
      gridBuilder.OpenComponent<RadzenDataGrid<MemberRole>>(24);
      gridBuilder.AddComponentParameter(25, "Data", (IEnumerable<MemberRole>)items);
      // With a page size of 30, a list of 65 roles shows as three pages holding 30, 30 and 5 rows.
      gridBuilder.AddComponentParameter(26, "AllowPaging", true);
      gridBuilder.AddComponentParameter(27, "PageSize", 30);
      // Single expand mode lets only one row's detail panel be open at a time, so expanding a row
      // closes the one opened before.
      gridBuilder.AddComponentParameter(28, "ExpandMode", DataGridExpandMode.Single);
      gridBuilder.AddComponentParameter(29, "AllowSorting", true);
      gridBuilder.AddComponentParameter(30, "AllowFiltering", true);
      // The filter text parameters that follow replace the grid's built-in labels for the filter
      // menu with German ones.
      gridBuilder.AddComponentParameter(31, "FilterMode", FilterMode.SimpleWithMenu);
      gridBuilder.AddComponentParameter(32, "Responsive", false);
      gridBuilder.AddComponentParameter(33, "Style", "height: 95%");
      gridBuilder.AddComponentParameter(34, "EmptyText", "Keine Daten vorhanden");
      gridBuilder.AddComponentParameter(35, "FilterText", "Suchen...");
      gridBuilder.AddComponentParameter(36, "StartsWithText", "beginnt mit");
      gridBuilder.AddComponentParameter(37, "EndsWithText", "endet auf");
      gridBuilder.AddComponentParameter(38, "ContainsText", "enthält");
      gridBuilder.AddComponentParameter(39, "EqualsText", "ist gleich");
      gridBuilder.AddComponentParameter(40, "NotEqualsText", "ist ungleich");
      gridBuilder.AddComponentParameter(41, "GreaterThanText", "ist größer");
      gridBuilder.AddComponentParameter(42, "GreaterThanOrEqualsText", "ist größer oder gleich");
      gridBuilder.AddComponentParameter(43, "LessThanText", "ist kleiner");
      gridBuilder.AddComponentParameter(44, "LessThanOrEqualsText", "ist kleiner oder gleich");
      gridBuilder.AddComponentParameter(45, "AndOperatorText", "und");
      gridBuilder.AddComponentParameter(46, "OrOperatorText", "oder");
      gridBuilder.AddComponentParameter(47, "ClearFilterText", "Zurücksetzen");
      gridBuilder.AddComponentParameter(48, "ApplyFilterText", "Anwenden");
      // Template is the detail content that the grid renders below a row when that row is
      // expanded.
      gridBuilder.AddAttribute(49, "Template", (RenderFragment<MemberRole>)(memberRole => detailBuilder =>
      {
        detailBuilder.OpenElement(50, "div");
        detailBuilder.AddAttribute(51, "class", "container jalrevio-details");
        detailBuilder.OpenElement(52, "div");
        detailBuilder.AddAttribute(53, "class", "row");

        detailBuilder.OpenElement(54, "div");
        detailBuilder.AddAttribute(55, "class", "col-sm-10");
        detailBuilder.OpenElement(56, "div");
        detailBuilder.AddAttribute(57, "class", "row");
        detailBuilder.OpenComponent<RadzenAccordion>(58);
        detailBuilder.AddAttribute(59, "Items", (RenderFragment)(accordionBuilder =>
        {
          accordionBuilder.OpenComponent<RadzenAccordionItem>(60);
          accordionBuilder.AddComponentParameter(61, "Text", "Allgemein");
          // The accordion's open state is read from and written back through the base class's
          // IsDetailExpanded and SetDetailExpanded for this row.
          accordionBuilder.AddComponentParameter(62, "Selected", IsDetailExpanded(memberRole));
          accordionBuilder.AddComponentParameter(63, "SelectedChanged", EventCallback.Factory.Create<bool>(this, v => SetDetailExpanded(memberRole, v)));
          accordionBuilder.AddAttribute(64, "ChildContent", (RenderFragment)(itemBuilder =>
          {
            itemBuilder.OpenElement(65, "div");
            itemBuilder.AddAttribute(66, "class", "row");
            itemBuilder.AddMarkupContent(67, "<div class=\"col-sm-3 jalrevio-label\">Bezeichnung</div>");
            itemBuilder.OpenElement(68, "div");
            itemBuilder.AddAttribute(69, "class", "col-sm-9");
            // AddContent writes the description as text, so any markup it contains is escaped
            // rather than rendered.
            itemBuilder.AddContent(70, memberRole.Description);
            itemBuilder.CloseElement();
            itemBuilder.CloseElement();
          }));
          accordionBuilder.CloseComponent();
        }));
        detailBuilder.CloseComponent();
        detailBuilder.CloseElement();
        detailBuilder.CloseElement();

        detailBuilder.OpenElement(71, "div");
        detailBuilder.AddAttribute(72, "class", "col-sm-2 pe-0 d-grid gap-2 align-content-start");
        // As in the title bar, the edit and delete buttons are rendered only for users in the
        // MasterdataWrite role.
        detailBuilder.OpenComponent<AuthorizeView>(73);
        detailBuilder.AddComponentParameter(74, "Roles", "MasterdataWrite");
        detailBuilder.AddAttribute(75, "ChildContent", (RenderFragment<AuthenticationState>)(context => buttonBuilder =>
        {
          buttonBuilder.OpenComponent<RadzenButton>(76);
          buttonBuilder.AddComponentParameter(77, "Text", "Ändern");
          buttonBuilder.AddComponentParameter(78, "ButtonStyle", ButtonStyle.Base);
          buttonBuilder.AddComponentParameter(79, "Shade", Shade.Light);
          buttonBuilder.AddComponentParameter(80, "Size", ButtonSize.Small);
          // Each lambda captures the memberRole of the row being rendered, so the click acts on
          // that row and not on the last one built.
          buttonBuilder.AddComponentParameter(81, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => onEditRow(memberRole)));
          buttonBuilder.CloseComponent();
          buttonBuilder.OpenComponent<RadzenButton>(82);
          buttonBuilder.AddComponentParameter(83, "Text", "Löschen");
          buttonBuilder.AddComponentParameter(84, "ButtonStyle", ButtonStyle.Base);
          buttonBuilder.AddComponentParameter(85, "Shade", Shade.Light);
          buttonBuilder.AddComponentParameter(86, "Size", ButtonSize.Small);
          buttonBuilder.AddComponentParameter(87, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => onDeleteRow(memberRole)));
          buttonBuilder.CloseComponent();
        }));
        detailBuilder.CloseComponent();
        detailBuilder.CloseElement();

        detailBuilder.CloseElement();
        detailBuilder.CloseElement();
      }));
      gridBuilder.AddAttribute(88, "Columns", (RenderFragment)(columnBuilder =>
      {
        columnBuilder.OpenComponent<RadzenDataGridColumn<MemberRole>>(89);
        // Property names the MemberRole member by string; the grid uses it for display, sorting
        // and filtering, so it must match the property name exactly.
        columnBuilder.AddComponentParameter(90, "Property", "Description");
        columnBuilder.AddComponentParameter(91, "Title", "Funktion");
        columnBuilder.CloseComponent();
      }));
      // The captured reference is stored in Grid, which onDeleteRow casts back to reload the grid
      // after removing a row.
      gridBuilder.AddComponentReferenceCapture(92, value => Grid = (RadzenDataGrid<MemberRole>)value);
      gridBuilder.CloseComponent();
    }));
    builder.CloseComponent();
    builder.CloseElement();

    builder.CloseElement();
  }
}
