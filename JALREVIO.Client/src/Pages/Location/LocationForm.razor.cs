using System.Threading.Tasks;
using Blazored.FluentValidation;
using FluentValidation;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Radzen.Blazor;
using System.Collections.Generic;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Shared;
using Microsoft.AspNetCore.Components.Authorization;

namespace JALREVIO.Client.Pages.Location
{
    [Authorize]
    public partial class LocationForm : IFormComponent
    {
        [Inject]
        private AuthenticationStateProvider auth { get; set; }
        /// <summary>
        /// cascaded parameter for access to the message box
        /// </summary>
        [CascadingParameter(Name = "MessageBox")]
        protected IMessageBox MessageBox { get; set; } = null!;
        /// <summary>
        /// Defaults to true, so the spinner shows until a cascading value says otherwise; in a
        /// dialog it is never shown.
        /// </summary>
        [CascadingParameter(Name = "IsLoading")]
        protected bool IsLoading { get; set; } = true;
        /// <summary>
        /// the title of the form
        /// </summary>
        [Parameter]
        public string Title { get; set; }

        /// <summary>
        /// is this form displayed as a dialog
        /// </summary>
        [Parameter]
        public bool IsDialog { get; set; }
        /// <summary>
        /// the location
        /// </summary>
        [Parameter]
        public JALREVIO.Shared.Entities.Location? Location { get; set; }

        /// <summary>
        /// bound event callback to be evaluated for valid inputs
        /// </summary>
        [Parameter]
        public EventCallback OnValidSubmit { get; set; }

        /// <summary>
        /// bound event callback to be evaluated and cancel the form
        /// </summary>
        [Parameter]
        public EventCallback OnCancel { get; set; }

        /// <summary>
        /// bound event callback to be evaluated to navigate back
        /// </summary>
        [Parameter]
        public EventCallback OnBack { get; set; }
        
        /// <summary>
        /// the <see cref="EditForm"/> for validating the inputs
        /// </summary>
        public EditForm Form { get; set; }
        /// <summary>
        /// the FluentValidationValidator 
        /// </summary>
        private FluentValidationValidator validator;
        /// <summary>
        /// Defaults to an empty list so the dropdown can render before departments arrive.
        /// </summary>
        [Parameter]
        public IEnumerable<Department> AllDepartments { get; set; } = new List<Department>();
        /// <summary>
        /// Starts true so the department dropdown stays locked until the user's department has been
        /// checked.
        /// </summary>
        private bool deptDisabled = true;
        protected override async Task OnInitializedAsync()
        {
            var authstate = await auth.GetAuthenticationStateAsync();
            // Null when the signed-in user belongs to no department.
            int? deptid = authstate.User.DepartmentId();
            if (deptid.HasValue)
            {
                // Overwrites any department already on the location, including when editing, so a
                // department-bound user can only save locations for their own department. Location
                // must be non-null here or this throws.
                this.Location.DepartmentId = deptid;
                deptDisabled = true;
            }
            else
            {
                // Only users without a department may pick one freely.
                deptDisabled = false;
            }
        }
        /// <summary>
        /// handles the submit of the form
        /// </summary>
        /// <returns></returns>
        private async Task onSubmit()
        {
            // Runs the "All" rule set; rules outside it are not checked here, and OnValidSubmit is
            // raised only when they all pass.
            if (validator.Validate(opts => opts.IncludeRuleSets("All")))
            {
                await OnValidSubmit.InvokeAsync();
            }
        }

        /// <summary>
        /// Validation for the model to enable le button to submit
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private bool isModelValid(object model)
        {
            // Only checks the model type; field rules are left to the validator on submit.
            var loc = model as JALREVIO.Shared.Entities.Location;
            return loc != null;
        }

        /// <summary>
        /// Handles the cancel button
        /// </summary>
        /// <returns></returns>
        public async Task onCancel()
        {
            await this.OnCancel.InvokeAsync();
        }
        /// <summary>
        /// Back is only offered when the form is shown as a page, not as a dialog.
        /// </summary>
        public async Task onBack()
        {
            await this.OnBack.InvokeAsync();
        }
    }
}
