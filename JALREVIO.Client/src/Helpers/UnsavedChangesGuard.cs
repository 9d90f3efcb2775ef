using Microsoft.AspNetCore.Components.Routing;

namespace JALREVIO.Client.Helpers;

/// <summary>
/// Protects the form on the currently rendered page from being lost on internal navigation.
/// </summary>
public class UnsavedChangesGuard
{
    public BasePageComponent ActivePage { get; private set; }
    public bool HasForm => ActivePage?.FormComponent is not null;

    /// <summary>
    /// Raised when the active page changes or its form is reported as changed.
    /// </summary>
    public event Action Changed;

    /// <summary>
    /// Raised by the navigation guard when internal navigation is vetoed because of unsaved changes.
    /// </summary>
    public event Action NavigationCancelled;

    /// <summary>
    /// The latest page to activate replaces any earlier one.
    /// </summary>
    public void Activate(BasePageComponent page)
    {
        ActivePage = page;
        Changed?.Invoke();
    }

    public void Deactivate(BasePageComponent page)
    {
        // Ignores stale deactivation from a page already replaced, so the newer page stays
        // guarded.
        if (!ReferenceEquals(ActivePage, page))
        {
            return;
        }

        ActivePage = null;
        Changed?.Invoke();
    }

    public void NotifyFormChanged()
    {
        Changed?.Invoke();
    }

    /// <summary>
    /// Allows navigation when no page is active or the form is clean; otherwise it vetoes and
    /// raises NavigationCancelled.
    /// </summary>
    public Task OnBeforeInternalNavigation(LocationChangingContext context)
    {
        var page = ActivePage;
        if (page is not null && !page.IsClean)
        {
            context.PreventNavigation();
            NavigationCancelled?.Invoke();
        }
        return Task.CompletedTask;
    }
}
