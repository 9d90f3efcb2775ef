/*
 * Edits a Department in a form. Submitting runs FluentValidation over all rules outside any rule
 * set and raises OnValidSubmit only if they pass. The cancel and back buttons just forward to the
 * parent's callbacks. isModelValid checks a model on its own with a new DepartmentValidator and
 * returns false for anything that is not a Department.
 */
using Blazored.FluentValidation;
using FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.Identities
{
    [Authorize]
    public partial class DepartmentForm : IFormComponent
    {
        /// <summary>
        /// Starts as default!, so it must be assigned before onSubmit runs, or the Validate call
        /// fails.
        /// </summary>
        private FluentValidationValidator validator= default!;

        [CascadingParameter(Name = "MessageBox")]
        protected IMessageBox MessageBox { get; set; } = default!;

        /// <summary>
        /// Stays true unless an ancestor cascades a value named IsLoading.
        /// </summary>
        [CascadingParameter(Name = "IsLoading")]
        protected bool IsLoading { get; set; } = true;
        
        [Parameter]
        public string Title { get; set; } = string.Empty;

        [Parameter]
        public Department Department { get; set; } = new();

        [Parameter]
        public EventCallback OnValidSubmit { get; set; }

        [Parameter]
        public EventCallback OnCancel { get; set; }

        [Parameter]
        public EventCallback OnBack { get; set; }

        // Properties (automatically binded)
        public EditForm Form { get; set; } = default!;

        // Form functions
        private async Task onSubmit()
        {
            // An invalid form raises nothing, and the parent's OnValidSubmit runs only when every
            // included rule passes.
            if (validator.Validate(opts => opts.IncludeRulesNotInRuleSet()))
                await OnValidSubmit.InvokeAsync();
        }

        private bool isModelValid(object model)
        {
            if (model is Department UserInfo)
            {
                DepartmentValidator pv = new();
                // A fresh validator per call, using the same rule selection as onSubmit, so both
                // checks agree.
                var r = pv.Validate(ValidationContext<Department>.CreateWithOptions(UserInfo, opts => opts.IncludeRulesNotInRuleSet()));
                return r.IsValid;
            }
            return false;
        }

        // Button functions
        public async Task onCancel()
        {
            await OnCancel.InvokeAsync();
        }

        public async Task onBack()
        {
            await OnBack.InvokeAsync();
        }
   }
}
