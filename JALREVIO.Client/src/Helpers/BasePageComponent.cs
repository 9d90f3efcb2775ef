using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;

namespace JALREVIO.Client.Helpers;

/// <summary>
/// Base of the routed pages: loading state, error dialog, back/cancel navigation over the page
/// history, and the unsaved-changes guard for the page's form.
/// </summary>
public class BasePageComponent : ComponentBase, IDisposable
{
    [Inject] protected PageHistoryState PageHistory { get; set; } = null!;
    [Inject] protected NavigationManager NavManager { get; set; } = null!;
    [Inject] protected IConfiguration Config { get; set; } = null!;
    [Inject] protected JalrevioJs Js { get; set; } = null!;
    [Inject] private UnsavedChangesGuard Guard { get; set; } = null!;

    /// <summary>
    /// Pages that declare their own cascading MessageBox property bind it to this field as well.
    /// </summary>
    protected IMessageBox? _messageBox;

    /// <summary>
    /// Receives the layout's message box for pages without their own MessageBox property.
    /// </summary>
    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox? PageMessageBox { get => _messageBox; set => _messageBox = value; }

    /// <summary>
    /// Typed as dynamic because the pages assign RadzenDataGrid&lt;T&gt; of different row types and
    /// call Reload() on it.
    /// </summary>
    protected dynamic Grid { get; set; } = null!;

    protected string defaultMessage = "Die Daten konnten nicht verarbeitet werden.";

    private IFormComponent? _formComponent;
    private readonly HashSet<object> _expandedRows = new(ReferenceEqualityComparer.Instance);

    public bool IsLoading { get; set; } = true;

    /// <summary>
    /// The page's form; setting it tells the guard, so the navigation lock follows it.
    /// </summary>
    public IFormComponent? FormComponent
    {
        get => _formComponent;
        set
        {
            _formComponent = value;
            Guard?.NotifyFormChanged();
        }
    }

    /// <summary>
    /// Cancel sets this so the guard lets the navigation through without looking at the form.
    /// </summary>
    protected bool ForceClean { get; set; }

    public bool IsClean => ForceClean || FormComponent?.Form?.EditContext?.IsModified() != true;

    protected override void OnInitialized()
    {
        PageHistory.SetCurrentPage(NavManager.Uri);
        Guard.NavigationCancelled += OnNavigationCancelled;
        Guard.Activate(this);
    }

    /// <summary>
    /// Shows the spinner while the task runs and the error message if it fails.
    /// </summary>
    protected async Task ModalTaskWithErrorMessage(Func<Task> task, string errorMessage)
    {
        try
        {
            IsLoading = true;
            await task();
        }
        catch (Exception)
        {
            await _messageBox!.Show(errorMessage, "Fehler");
        }
        finally
        {
            IsLoading = false;
        }
    }

    public bool IsDetailExpanded(object row) => _expandedRows.Contains(row);

    public void SetDetailExpanded(object row, bool expanded)
    {
        if (expanded)
            _expandedRows.Add(row);
        else
            _expandedRows.Remove(row);
    }

    /// <summary>
    /// Back to the previous page; with unsaved changes the user stays and is told so.
    /// </summary>
    protected virtual void OnBack()
    {
        if (!IsClean)
        {
            OnNavigationCancelled();
            return;
        }
        NavManager.NavigateTo(PageHistory.GetPreviousPage());
    }

    /// <summary>
    /// Back to the previous page, discarding the changes.
    /// </summary>
    protected virtual void OnCancel()
    {
        ForceClean = true;
        NavManager.NavigateTo(PageHistory.GetPreviousPage());
    }

    protected void OnNavigationCancelled()
    {
        _ = InvokeAsync(async () =>
        {
            if (_messageBox is not null)
                await _messageBox.Show("Es gibt ungespeicherte Änderungen. Bitte speichern Sie diese oder brechen Sie ab.", "Hinweis");
        });
    }

    public virtual void Dispose()
    {
        Guard.NavigationCancelled -= OnNavigationCancelled;
        Guard.Deactivate(this);
    }
}
