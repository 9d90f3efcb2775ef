/*
 * Renders a Cancel and a Save button side by side and enables or disables them from the state of
 * the EditContext cascaded by an enclosing form. On each validation-state change, Save is enabled
 * only when the caller's IsModelValid predicate accepts the model and the context is modified.
 * Cancel is enabled when the context is modified or CancelAlwaysEnabled is set. Both are plain
 * buttons, so a click only raises OnSubmit or OnCancel and never submits the form itself. Where no
 * validation event arrives, the parent must call RecalcDisable to refresh the state.
 */
using Blazored.FluentValidation;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace JALREVIO.Client.Shared
{
    [Authorize]
    public class SubmitCancelButton : ComponentBase
    {
        [Parameter]
        public string SubmitIcon { get; set; } = "save";
        [Parameter]
        public string SubmitText { get; set; } = "Speichern";
        [Parameter]
        public string CancelIcon { get; set; } = "clear";
        [Parameter]
        public string CancelText { get; set; } = "Abbrechen";


        /// <summary>
        /// Both buttons start disabled until the first validation-state change, a RecalcDisable
        /// call or, for Cancel only, CancelAlwaysEnabled.
        /// </summary>
        private bool _submitDisabled = true;
        private bool _cancelDisabled = true;
        private bool _submitBusy = false;
        private bool _cancelBusy = false;

        [Inject]
        private IServiceProvider svc { get; set; } = null!;

        [CascadingParameter]
        private EditContext FormEditContext { get; set; } = null!;

        [Parameter]
        public bool CancelAlwaysEnabled { get; set; }

        /// <summary>
        /// Must be set before the first validation event or RecalcDisable call, since both invoke
        /// it on the form's model.
        /// </summary>
        [Parameter]
        public Func<Object, bool> IsModelValid { get; set; } = null!;

        [Parameter]
        public EventCallback OnSubmit { get; set; }

        [Parameter]
        public EventCallback OnCancel { get; set; }

        /// <summary>
        /// Unmatched attributes given to this component are applied to both buttons.
        /// </summary>
        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object>? AdditionalAttributes { get; set; }

        protected override void OnInitialized()
        {
            // Dereferences the cascaded context, so the component must sit inside a form that
            // supplies an EditContext.
            FormEditContext.OnValidationStateChanged += HandleValidationStateChanged;
        }

        protected override void OnParametersSet()
        {
            // Lets Cancel be enabled from the first render when the flag is set, before any
            // validation event arrives.
            if (CancelAlwaysEnabled)
            {
                _cancelDisabled = false;
            }
            base.OnParametersSet();
        }

        protected override void OnAfterRender(bool firtRender)
        {
            if (CancelAlwaysEnabled)
            {
                _cancelDisabled = false;
            }
            base.OnAfterRender(firtRender);
        }

        private void HandleValidationStateChanged(object? sender, ValidationStateChangedEventArgs e)
        {
            // Example: a valid but unmodified model gives !true || !false, so Save stays disabled
            // until the user edits something.
            _submitDisabled = !IsModelValid(((EditContext)sender!).Model) || !((EditContext)sender).IsModified();
            _cancelDisabled = !CancelAlwaysEnabled && !((EditContext)sender).IsModified();
            // The event can arrive outside the renderer's dispatcher, so the re-render is
            // marshalled through InvokeAsync and its task is discarded.
            _ = InvokeAsync(StateHasChanged);
        }
        private async Task onClick()
        {
            try
            {
                // Shows Save as busy while the parent's handler runs; the finally block clears the
                // flag even if the handler throws.
                _submitBusy = true;
                await OnSubmit.InvokeAsync();
            }
            finally
            {
                _submitBusy = false;
            }
        }

        private async Task onCancel()
        {
            await OnCancel.InvokeAsync();
        }

        /// <summary>
        /// Need to be implemented when OnValidationState-Event can not be used, e.g. in Modal-Dialogs
        /// </summary>
        public void RecalcDisable()
        {
            // Applies the same rules as HandleValidationStateChanged, but to the cascaded context
            // directly.
            _submitDisabled = !IsModelValid(FormEditContext.Model) || !FormEditContext.IsModified();
            _cancelDisabled = !CancelAlwaysEnabled && !FormEditContext.IsModified();
            _ = InvokeAsync(StateHasChanged);           
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-sm-flex");

            // Sequence numbers are fixed constants so the renderer can diff the tree across
            // renders; Cancel is emitted before Save.
            builder.OpenComponent<RadzenButton>(2);
            builder.AddComponentParameter(3, nameof(RadzenButton.Text), CancelText);
            builder.AddComponentParameter(4, nameof(RadzenButton.Icon), CancelIcon);
            builder.AddComponentParameter(5, nameof(RadzenButton.ButtonType), ButtonType.Button);
            builder.AddComponentParameter(6, nameof(RadzenButton.ButtonStyle), ButtonStyle.Secondary);
            builder.AddComponentParameter(7, nameof(RadzenButton.Disabled), _cancelDisabled);
            builder.AddComponentParameter(8, nameof(RadzenButton.Click), EventCallback.Factory.Create<MouseEventArgs>(this, onCancel));
            builder.AddComponentParameter(9, nameof(RadzenButton.IsBusy), _cancelBusy);
            builder.AddAttribute(10, "class", "this-button");
            builder.AddMultipleAttributes(11, AdditionalAttributes);
            builder.CloseComponent();

            builder.OpenComponent<RadzenButton>(12);
            builder.AddComponentParameter(13, nameof(RadzenButton.Text), SubmitText);
            builder.AddComponentParameter(14, nameof(RadzenButton.Icon), SubmitIcon);
            builder.AddComponentParameter(15, nameof(RadzenButton.ButtonType), ButtonType.Button);
            builder.AddComponentParameter(16, nameof(RadzenButton.Disabled), _submitDisabled);
            builder.AddComponentParameter(17, nameof(RadzenButton.Click), EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddComponentParameter(18, nameof(RadzenButton.IsBusy), _submitBusy);
            builder.AddAttribute(19, "class", "this-button");
            builder.AddMultipleAttributes(20, AdditionalAttributes);
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
