/*
 * Renders an edit form for a Person with a hand-written RenderTreeBuilder: a header with back,
 * submit and cancel buttons, then a spinner-wrapped tab whose text boxes and drop-downs write
 * straight into the Person's properties. The parent owns the Person instance and the department
 * and role lists, and hears about outcomes through OnValidSubmit, OnCancel and OnBack. The form
 * only changes the Person in place and never saves it. Submit runs the captured
 * FluentValidationValidator with the "All" rule set, while the submit button asks isModelValid,
 * which uses a separate PersonValidator. At initialization the department is forced from the
 * signed-in user when one is available, and an e-mail snapshot taken whenever a new Person
 * instance arrives decides whether Person.LastEmailError is still shown.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BlazorPro.Spinkit;
using Blazored.FluentValidation;
using FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.MasterData
{
    [Authorize]
    public class PersonForm : ComponentBase, IFormComponent
    {
        [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; }
        /// <summary>
        /// Stays true until an ancestor cascades a value; it only drives the spinner, and only when
        /// the form is not shown as a dialog.
        /// </summary>
        [CascadingParameter(Name = "IsLoading")] protected bool IsLoading { get; set; } = true;

        /// <summary>
        /// Read only once, in OnInitializedAsync, to find the user's department.
        /// </summary>
        [Inject] private AuthenticationStateProvider auth { get; set; }

        [Parameter] public string Title { get; set; }
        [Parameter] public bool IsDialog { get; set; }
        /// <summary>
        /// Must be non-null: OnParametersSet, OnInitializedAsync and every render dereference it,
        /// and all field edits are written directly into this instance.
        /// </summary>
        [Parameter] public Person Person { get; set; }
        /// <summary>
        /// Invoked only from onSubmit, after the validator has passed the "All" rule set.
        /// </summary>
        [Parameter] public EventCallback OnValidSubmit { get; set; }
        [Parameter] public EventCallback OnCancel { get; set; }
        [Parameter] public EventCallback OnBack { get; set; }
        /// <summary>
        /// Options for the department drop-down; each item must expose Id and Description
        /// properties, because the drop-down looks them up by those names.
        /// </summary>
        [Parameter] public IEnumerable<Department> AllDepartments { get; set; } = new List<Department>();
        [Parameter] public List<MemberRole> AllMemberRoles { get; set; } = new List<MemberRole>();

        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it stays null until the first
        /// render has finished.
        /// </summary>
        public EditForm Form { get; set; }

        /// <summary>
        /// Assigned by the reference capture in buildLoaderContent; onSubmit depends on it, so it
        /// is usable only once that content has been rendered.
        /// </summary>
        private FluentValidationValidator validator;

        // Write-once snapshot: captured in OnParametersSet when the Person instance
        // is replaced — i.e. only on actual data load, not on every parent re-render.
        // Every re-render triggered by a field change carries the SAME Person
        // instance, so the guard below is not passed and loadedEmail is untouched.
        private Person loadedPerson;
        /// <summary>
        /// E-mail as it was when the current Person instance arrived; visibleEmailError compares
        /// the live value against it.
        /// </summary>
        private string loadedEmail;

        private string visibleEmailError =>
            string.Equals(Person.Email?.Trim(), loadedEmail?.Trim(), System.StringComparison.OrdinalIgnoreCase)
                ? Person.LastEmailError
                : null;

        /// <summary>
        /// Runs on every parameter update, including parent re-renders after each keystroke, which
        /// is why the snapshot is guarded.
        /// </summary>
        protected override void OnParametersSet()
        {
            // Compares references, not contents, so edits to the same object never reset the
            // snapshot and only a replaced Person does.
            if (!ReferenceEquals(Person, loadedPerson))
            {
                loadedPerson = Person;
                loadedEmail = Person.Email;
            }
        }

        /// <summary>
        /// Starts true, so the department drop-down renders disabled until OnInitializedAsync has
        /// read the authentication state.
        /// </summary>
        bool deptDisabled = true;

        /// <summary>
        /// Runs once per component instance, so a Person passed in later keeps whatever
        /// DepartmentId it carries.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var depId = (await auth.GetAuthenticationStateAsync()).User.DepartmentId();

            if (depId != null)
            {
                // Overwrites any department the incoming Person already had with the user's own
                // department and locks the drop-down.
                Person.DepartmentId = depId;
                deptDisabled = true;
            }
            else
            {
                // No department on the user, so the drop-down is unlocked and may also be cleared.
                deptDisabled = false;
            }
        }

        /// <summary>
        /// Wired to the SubmitCancelButton's OnSubmit. Validation goes through the EditForm-bound
        /// validator, so failing rules surface in the ValidationMessage components and the parent
        /// is not notified.
        /// </summary>
        private async Task onSubmit()
        {
            if (validator.Validate(opts => opts.IncludeRuleSets("All")))
            {
                await OnValidSubmit.InvokeAsync();
            }
        }

        /// <summary>
        /// Handed to SubmitCancelButton as IsModelValid. It builds a fresh PersonValidator on each
        /// call and runs the "All" rule set outside the EditContext, so it reports validity without
        /// showing messages; a model that is not a Person counts as invalid.
        /// </summary>
        private bool isModelValid(object model)
        {
            if (model is Person person)
            {
                var validator = new PersonValidator();

                var validationResult = validator.Validate(ValidationContext<Person>.CreateWithOptions(person, options => options.IncludeRuleSets("All")));

                return validationResult.IsValid;
            }
            return false;
        }

        public async Task onCancel()
        {
            await OnCancel.InvokeAsync();
        }

        /// <summary>
        /// Reached only from the back button, which is rendered only when IsDialog is false.
        /// </summary>
        public async Task onBack()
        {
            await OnBack.InvokeAsync();
        }

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer diff matches the same tree positions
        /// across renders; each must stay unique and unchanged when the tree is edited.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", Person);
            builder.AddComponentParameter(2, "class", "container d-sm-flex flex-column");
            // The EditContext argument is ignored; the validator and the ValidationMessage
            // components inside receive it as the cascading value that EditForm provides.
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => buildFormContent(formBuilder)));
            builder.AddComponentReferenceCapture(128, value => Form = (EditForm)value);
            builder.CloseComponent();
        }

        private void buildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row jalrevio-title");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "d-sm-flex");
            // Dialogs get no back button; they close through cancel instead.
            if (!IsDialog)
            {
                builder.OpenComponent<RadzenButton>(8);
                builder.AddComponentParameter(9, "Icon", "arrow_back");
                builder.AddComponentParameter(10, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(onBack)));
                builder.CloseComponent();
            }
            builder.OpenElement(11, "h3");
            builder.AddAttribute(12, "class", "mb-0 ms-2");
            builder.AddContent(13, Title);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SubmitCancelButton>(15);
            builder.AddComponentParameter(16, "Style", "margin-left: 10px");
            // Passes the delegate itself, so the button can check validity whenever it chooses
            // rather than receiving a precomputed flag.
            builder.AddComponentParameter(17, "IsModelValid", new Func<object, bool>(isModelValid));
            builder.AddComponentParameter(18, "OnSubmit", EventCallback.Factory.Create(this, new Func<Task>(onSubmit)));
            builder.AddComponentParameter(19, "OnCancel", EventCallback.Factory.Create(this, new Func<Task>(onCancel)));
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "row jalrevio-content");
            builder.OpenComponent<SpinLoader>(23);
            builder.AddComponentParameter(24, "Center", true);
            // A dialog never shows the spinner, even while the cascaded IsLoading is true.
            builder.AddComponentParameter(25, "IsLoading", IsLoading && !IsDialog);
            builder.AddComponentParameter(26, "ContentTemplate", (RenderFragment)buildLoaderContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void buildLoaderContent(RenderTreeBuilder builder)
        {
            // With assembly scanning disabled, the component does not search loaded assemblies for
            // a validator matching the model.
            builder.OpenComponent<FluentValidationValidator>(27);
            builder.AddComponentParameter(28, "DisableAssemblyScanning", true);
            builder.AddComponentReferenceCapture(29, value => validator = (FluentValidationValidator)value);
            builder.CloseComponent();

            builder.OpenComponent<RadzenTabs>(31);
            builder.AddComponentParameter(32, "Style", "height: 95%; width: 100%;");
            builder.AddComponentParameter(33, "Tabs", (RenderFragment)buildTabs);
            builder.CloseComponent();
        }

        private void buildTabs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenTabsItem>(34);
            builder.AddComponentParameter(35, "Text", "Allgemein");
            builder.AddComponentParameter(36, "ChildContent", (RenderFragment)buildGeneralTab);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds three rows: names and default role, then department and e-mail, then remark and
        /// the stored e-mail error.
        /// </summary>
        private void buildGeneralTab(RenderTreeBuilder builder)
        {
            // names and default role
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "row");

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "col-sm-3");
            builder.OpenElement(41, "label");
            builder.AddContent(42, "Nachname ");
            builder.OpenComponent<RadzenTextBox>(43);
            builder.AddComponentParameter(44, "Style", "width: 100%");
            builder.AddComponentParameter(45, "Value", Person.Lastname);
            builder.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Person.Lastname = value));
            // ValueExpression identifies the bound field to the EditContext, and the
            // ValidationMessage below points at the same property so messages for that field
            // appear here.
            builder.AddComponentParameter(47, "ValueExpression", (Expression<Func<string>>)(() => Person.Lastname));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(49);
            builder.AddComponentParameter(50, "For", (Expression<Func<string>>)(() => Person.Lastname));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "col-sm-3");
            builder.OpenElement(54, "label");
            builder.AddContent(55, "Vorname ");
            builder.OpenComponent<RadzenTextBox>(56);
            builder.AddComponentParameter(57, "Style", "width: 100%");
            builder.AddComponentParameter(58, "Value", Person.Firstname);
            builder.AddComponentParameter(59, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Person.Firstname = value));
            builder.AddComponentParameter(60, "ValueExpression", (Expression<Func<string>>)(() => Person.Firstname));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(62);
            builder.AddComponentParameter(63, "For", (Expression<Func<string>>)(() => Person.Firstname));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "col-sm-6");
            builder.OpenElement(67, "label");
            builder.AddContent(68, "Standard-Funktion ");
            // Uses a nullable int because AllowClear lets the user remove the role, which sets
            // PrimaryRoleId to null.
            builder.OpenComponent<RadzenDropDown<int?>>(69);
            builder.AddComponentParameter(70, "Data", AllMemberRoles);
            builder.AddComponentParameter(71, "TextProperty", "Description");
            builder.AddComponentParameter(72, "ValueProperty", "Id");
            builder.AddComponentParameter(73, "AllowClear", true);
            builder.AddComponentParameter(74, "Style", "width:100%");
            builder.AddComponentParameter(75, "Value", Person.PrimaryRoleId);
            builder.AddComponentParameter(76, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Person.PrimaryRoleId = value));
            builder.AddComponentParameter(77, "ValueExpression", (Expression<Func<int?>>)(() => Person.PrimaryRoleId));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // department and e-mail
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "row");

            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "col-sm-6");
            builder.OpenElement(83, "label");
            builder.AddContent(84, "Bereich ");
            builder.OpenComponent<RadzenDropDown<int?>>(85);
            builder.AddComponentParameter(86, "Data", AllDepartments);
            builder.AddComponentParameter(87, "TextProperty", "Description");
            builder.AddComponentParameter(88, "ValueProperty", "Id");
            // Disabled and AllowClear both come from deptDisabled, so a department fixed from the
            // user's data can be neither changed nor cleared.
            builder.AddComponentParameter(89, "Disabled", deptDisabled);
            builder.AddComponentParameter(90, "AllowClear", !deptDisabled);
            builder.AddComponentParameter(91, "Style", "width:100%");
            builder.AddComponentParameter(92, "Value", Person.DepartmentId);
            builder.AddComponentParameter(93, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Person.DepartmentId = value));
            builder.AddComponentParameter(94, "ValueExpression", (Expression<Func<int?>>)(() => Person.DepartmentId));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(96, "div");
            builder.AddAttribute(97, "class", "col-sm-6");
            builder.OpenElement(98, "label");
            builder.AddContent(99, "E-Mail ");
            builder.OpenComponent<RadzenTextBox>(100);
            builder.AddComponentParameter(101, "Style", "width: 100%");
            builder.AddComponentParameter(102, "Value", Person.Email);
            // Each edit changes Person.Email, and on the next render visibleEmailError compares it
            // with the loaded value again.
            builder.AddComponentParameter(103, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Person.Email = value));
            builder.AddComponentParameter(104, "ValueExpression", (Expression<Func<string>>)(() => Person.Email));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenComponent<ValidationMessage<string>>(106);
            builder.AddComponentParameter(107, "For", (Expression<Func<string>>)(() => Person.Email));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            // remark and e-mail error
            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "row");

            builder.OpenElement(111, "div");
            builder.AddAttribute(112, "class", "col-sm-6");
            builder.OpenElement(113, "label");
            builder.AddContent(114, "Bemerkung ");
            builder.OpenComponent<RadzenTextArea>(115);
            builder.AddComponentParameter(116, "Style", "width: 100%; height: 100%");
            builder.AddComponentParameter(117, "Value", Person.Remark);
            builder.AddComponentParameter(118, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Person.Remark = value));
            builder.AddComponentParameter(119, "ValueExpression", (Expression<Func<string>>)(() => Person.Remark));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(121);
            builder.AddComponentParameter(122, "For", (Expression<Func<string>>)(() => Person.Remark));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "col-sm-6");
            // Receives visibleEmailError, which is null once the typed address differs from the
            // loaded one.
            builder.OpenComponent<EmailErrorText>(126);
            builder.AddComponentParameter(127, "Error", visibleEmailError);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
