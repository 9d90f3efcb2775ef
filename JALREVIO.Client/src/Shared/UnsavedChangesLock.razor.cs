/*
 * Places a NavigationLock whose behaviour comes from the injected UnsavedChangesGuard. Internal
 * navigations pass through the guard's OnBeforeInternalNavigation, and the browser asks for
 * confirmation of external navigation while HasForm is true. The component re-renders whenever the
 * guard raises Changed, so the lock picks up the current HasForm value, and it unsubscribes when
 * disposed.
 */
using JALREVIO.Client.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace JALREVIO.Client.Shared
{
    [Authorize]
    public class UnsavedChangesLock : ComponentBase, IDisposable
    {
        [Inject] private UnsavedChangesGuard Guard { get; set; } = null!;

        protected override void OnInitialized()
        {
            Guard.Changed += OnGuardChanged;
        }

        private void OnGuardChanged() => InvokeAsync(StateHasChanged);

        public void Dispose() => Guard.Changed -= OnGuardChanged;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<NavigationLock>(0);
            __builder.AddComponentParameter(1, "OnBeforeInternalNavigation", EventCallback.Factory.Create<LocationChangingContext>(this, Guard.OnBeforeInternalNavigation));
            __builder.AddComponentParameter(2, "ConfirmExternalNavigation", Guard.HasForm);
            __builder.CloseComponent();
        }
    }
}
