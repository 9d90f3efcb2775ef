/*
 * Save button for a form. It stays disabled until the cascaded EditContext raises a validation
 * change while the model is both modified and accepted by IsModelValid, unless AlwaysEnabled is
 * set. RecalcDisable lets a parent run the same check on demand. A click only invokes OnSubmit;
 * because the button type is Button, the form is never submitted by the button itself.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Shared
{
    [Authorize]
    public class SubmitButton : ComponentBase
    {
        /// <summary>
        /// Must come from an enclosing EditForm; OnInitialized dereferences it immediately.
        /// </summary>
        [CascadingParameter] private EditContext FormEditContext { get; set; } = null!;
        [Parameter] public bool AlwaysEnabled { get; set; } = false;
        /// <summary>
        /// Required whenever AlwaysEnabled is false. It receives the form's model on every
        /// validation change and on every RecalcDisable call.
        /// </summary>
        [Parameter] public Func<object, bool> IsModelValid { get; set; } = null!;
        [Parameter] public EventCallback OnSubmit { get; set; }
        [Parameter] public string Icon { get; set; } = "save";
        [Parameter] public string Text { get; set; } = "Speichern";
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, dynamic>? AdditionalAttributes { get; set; }
        [Inject] private IServiceProvider svc { get; set; } = null!;

        /// <summary>
        /// Starts disabled, so the button is inactive until the first validation event or
        /// RecalcDisable.
        /// </summary>
        private bool _disabled = true;

        protected override void OnInitialized()
        {
            FormEditContext.OnValidationStateChanged += HandleValidationStateChanged;
        }

        protected override void OnParametersSet()
        {
            // Switching AlwaysEnabled back to false does not disable the button here; that waits
            // for the next validation event or RecalcDisable.
            if (AlwaysEnabled) _disabled = false;
            base.OnParametersSet();
        }

        private void HandleValidationStateChanged(object? sender, ValidationStateChangedEventArgs e)
        {
            // Enabled when always enabled, or when the model is valid and the form has been modified.
            _disabled = !AlwaysEnabled && (!IsModelValid(((EditContext)sender!).Model) || !((EditContext)sender!).IsModified());
            // Validation events can be raised from outside a render, so the re-render is
            // dispatched through InvokeAsync.
            InvokeAsync(StateHasChanged);
        }

        private void onClick()
        {
            OnSubmit.InvokeAsync();
        }
        public void RecalcDisable()
        {
            _disabled = !AlwaysEnabled && (!IsModelValid(FormEditContext.Model) || !FormEditContext.IsModified());
            InvokeAsync(StateHasChanged);
        }

        #region build Button
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<RadzenButton>(0);
            __builder.AddComponentParameter(1, "Icon", Icon);
            __builder.AddComponentParameter(2, "Text", Text);
            __builder.AddComponentParameter(3, "ButtonType", ButtonType.Button);
            __builder.AddComponentParameter(4, "Disabled", _disabled);
            __builder.AddComponentParameter(5, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            // Attributes the caller passed without a matching parameter are forwarded to the
            // Radzen button.
            __builder.AddMultipleAttributes(6, AdditionalAttributes);
            __builder.CloseComponent();
        }
        #endregion
    }
}
