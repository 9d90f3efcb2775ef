/*
 * Renders an edit form for an ApplicationUserDTO, built by hand in BuildRenderTree instead of
 * markup: name and e-mail fields, an optional department restriction and seven radio lists for
 * rights settings. During initialization it reads the signed-in user's department. When the
 * parameters bring a new User instance, it takes a snapshot of the e-mail and, for a new user,
 * presets that department. Saving validates the default rules through the captured
 * FluentValidation validator, then checks the "Warnings" rule set and asks for confirmation before
 * raising OnValidSubmit. The EditForm and validator references are captured during rendering, so
 * the submit and switch handlers rely on the form having rendered first.
 */
using BlazorPro.Spinkit;
using Blazored.FluentValidation;
using FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.Identities
{

    /// <summary>
    /// The hosting component owns the User object; the bound inputs write straight into that object
    /// instead of a copy, so edits are visible to the caller before any submit.
    /// </summary>
    [Authorize]
    public class UserForm : ComponentBase, IFormComponent
    {
        /// <summary>
        /// Supplied by an ancestor as a cascading value named MessageBox; onSubmit uses its Confirm
        /// dialog for the warning prompt.
        /// </summary>
        [CascadingParameter(Name = "MessageBox")]
        protected IMessageBox MessageBox { get; set; } = default!;

        /// <summary>
        /// Cascaded loading flag that is only passed through to the SpinLoader wrapping the form
        /// fields.
        /// </summary>
        [CascadingParameter(Name = "IsLoading")]
        protected bool IsLoading { get; set; } = true;

        /// <summary>
        /// Options of the department drop-down; an empty sequence hides the department row through
        /// enableDepartment.
        /// </summary>
        [Parameter]
        public IEnumerable<JALREVIO.Shared.Entities.Department> AllDepartments { get; set; } = new List<JALREVIO.Shared.Entities.Department>();
        /// <summary>
        /// The form title.
        /// </summary>
        [Parameter] public string Title { get; set; } = default!;

        /// <summary>
        /// The user
        /// </summary>
        [Parameter] public ApplicationUserDTO User { get; set; }

        /// <summary>
        /// The submit button click event.
        /// </summary>
        [Parameter] public EventCallback OnValidSubmit { get; set; }
        [Parameter]
        public EventCallback OnCancel { get; set; }
        [Parameter]
        public EventCallback OnBack { get; set; }

        /// <summary>
        /// Set by the reference capture in BuildRenderTree; onSwitch reads its EditContext, so it
        /// is unset until the first render.
        /// </summary>
        public EditForm Form { get; set; } = default!;

        /// <summary>
        /// Department of the signed-in user, or null when the principal yields none; a value locks
        /// the department drop-down and presets new users.
        /// </summary>
        private int? currentUserDeptId;
        /// <summary>
        /// Captured from the FluentValidationValidator rendered inside the loader content; onSubmit
        /// calls it to validate the form's EditContext.
        /// </summary>
        private FluentValidationValidator validator = default!;

        /// <summary>
        /// enableDepartment decides whether the department row is visible; enableDepartmentChange
        /// is the switch state that enables the drop-down.
        /// </summary>
        private bool enableDepartment = false;
        private bool enableDepartmentChange = false;
        // Loaded user snapshot to determine whether LastEmailError belongs to this rendered model
        private ApplicationUserDTO? loadedUser = null;
        /// <summary>
        /// E-mail of loadedUser when the snapshot was taken; typing does not update it, so edits
        /// move User.Email away from it.
        /// </summary>
        private string? loadedEmail = null;

        private string? visibleEmailError
        {
            get
            {
                // Only show the LastEmailError if it corresponds to the currently edited email address.
                if (!string.Equals(User.Email?.Trim(), loadedEmail?.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                return User.LastEmailError;
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // The framework awaits this task before calling OnParametersSet, so the department
            // preset there already sees currentUserDeptId.
            var authenticationState = await auth.GetAuthenticationStateAsync();
            var principal = authenticationState.User;

            // DepartmentId() is an extension on the principal from the helpers; a null result
            // leaves the drop-down unlocked and new users without a preset.
            currentUserDeptId = principal.DepartmentId();
        }

        /// <summary>
        /// A new User instance (loaded data) takes the snapshot for the e-mail error and sets the
        /// switch from its department; a new user of a department-bound administrator gets that
        /// department, which the locked drop-down cannot change. The department row is shown once
        /// departments exist.
        /// </summary>
        protected override void OnParametersSet()
        {
            // Reference comparison: parent re-renders that pass the same object keep the snapshot
            // and the switch state; only a different instance resets them.
            if (!ReferenceEquals(User, loadedUser))
            {
                loadedUser = User;
                loadedEmail = User.Email;
                // The preset applies only to a new user (no Id); existing users keep their stored
                // department.
                if (User.Id is null && currentUserDeptId.HasValue)
                    User.DepartmentId = currentUserDeptId;
                // The switch starts on exactly when a department is set, including one just preset
                // above.
                enableDepartmentChange = User.DepartmentId != null;
            }
            // Recomputed on every parameter set, so departments that arrive after the User still
            // show the row.
            enableDepartment = AllDepartments.Any();
        }

        private async Task onSubmit()
        {
            // First pass checks the default rules through the EditContext, which also shows the
            // field messages; any failure stops here without a prompt.
            if (!validator.Validate(opts => opts.IncludeRulesNotInRuleSet()))
            {
                return;
            }

            // Second pass runs only the Warnings rule set with a fresh validator; its findings
            // never block on their own but need confirmation.
            var warningResult = new ApplicationUserDTOValidator()
                .Validate(ValidationContext<ApplicationUserDTO>
                    .CreateWithOptions(User, opts => opts.IncludeRuleSets("Warnings")));

            if (!warningResult.IsValid)
            {
                // Example: warnings "A." and "B." give the prompt text "A. B. Wollen Sie
                // fortfahren?".
                string warnings = string.Join(" ", warningResult.Errors.Select(x => x.ErrorMessage));
                // Confirm yields a nullable bool; GetValueOrDefault turns a null result into
                // false, which cancels the save just like Abbrechen.
                if (!(await MessageBox.Confirm(warnings + " Wollen Sie fortfahren?", "Speichern bestätigen", new ConfirmOptions()
                {
                    OkButtonText = "Fortfahren",
                    CancelButtonText = "Abbrechen"
                })).GetValueOrDefault())
                {
                    return;
                }
            }

            // The actual save happens in the host's callback; this component does not persist
            // anything itself.
            await OnValidSubmit.InvokeAsync();
        }

        /// <summary>
        /// Passed to SubmitCancelButton as IsModelValid. It checks only rules outside rule sets, so
        /// pending warnings alone never make it return false; any model other than
        /// ApplicationUserDTO counts as invalid.
        /// </summary>
        private bool isModelValid(object model)
        {
            if (model is ApplicationUserDTO applicationUserDTO)
            {
                return new ApplicationUserDTOValidator()
                    .Validate(ValidationContext<ApplicationUserDTO>
                        .CreateWithOptions(applicationUserDTO, opts => opts.IncludeRulesNotInRuleSet()))
                .IsValid;
            }

            return false;
        }

        public async Task onCancel()
        {
            await OnCancel.InvokeAsync();
        }
        public async Task onBack()
        {
            await OnBack.InvokeAsync();
        }

        private void onSwitch(bool? val)
        {
            // Turning the restriction off clears the department; turning it on leaves DepartmentId
            // unchanged, so a department has to be picked in the now enabled drop-down.
            if (val == false && User.DepartmentId != null)
            {
                User.DepartmentId = null;
            }
            // Tells the EditContext that DepartmentId changed, because it was set in code and not
            // through the drop-down, so validation for that field reruns.
            Form.EditContext.NotifyFieldChanged(new FieldIdentifier(User, nameof(User.DepartmentId)));
        }

        [Inject]
        private AuthenticationStateProvider auth { get; set; } = default!;

        /// <summary>
        /// Sequence numbers are fixed per source position so the renderer can match frames between
        /// renders; they must stay literal constants.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", User);
            builder.AddComponentParameter(2, "class", "container d-sm-flex flex-column");
            // The EditContext argument is ignored; the content reads User directly and reaches the
            // context through Form.
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(context => renderFormContent));
            // Keeps Form pointing at the rendered EditForm instance for onSwitch.
            builder.AddComponentReferenceCapture(4, value => Form = (EditForm)value);
            builder.CloseComponent();
        }

        private void renderFormContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row jalrevio-title");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-sm-flex");
            builder.OpenComponent<RadzenButton>(4);
            builder.AddComponentParameter(5, "Icon", "arrow_back");
            builder.AddComponentParameter(6, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onBack));
            builder.CloseComponent();
            builder.OpenElement(7, "h3");
            builder.AddAttribute(8, "class", "mb-0 ms-2");
            builder.AddContent(9, Title);
            builder.CloseElement();
            builder.CloseElement();

            // The shared button receives the validity check and both handlers; submitting goes
            // through onSubmit, never straight to OnValidSubmit.
            builder.OpenComponent<SubmitCancelButton>(10);
            builder.AddComponentParameter(11, "Style", "margin-left: 10px");
            builder.AddComponentParameter(12, "IsModelValid", new Func<object, bool>(isModelValid));
            builder.AddComponentParameter(13, "OnSubmit", EventCallback.Factory.Create(this, onSubmit));
            builder.AddComponentParameter(14, "OnCancel", EventCallback.Factory.Create(this, onCancel));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "row jalrevio-content");
            builder.OpenComponent<SpinLoader>(17);
            builder.AddComponentParameter(18, "Center", true);
            builder.AddComponentParameter(19, "IsLoading", IsLoading);
            // All fields, including the validator, are rendered only as the loader's content
            // template.
            builder.AddComponentParameter(20, "ContentTemplate", (RenderFragment)renderLoaderContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void renderLoaderContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FluentValidationValidator>(0);
            builder.AddComponentParameter(1, "DisableAssemblyScanning", true);
            // The capture runs each time this fragment renders, keeping validator tied to the
            // current instance inside the form.
            builder.AddComponentReferenceCapture(2, value => validator = (FluentValidationValidator)value);
            builder.CloseComponent();

            builder.OpenComponent<RadzenTabs>(3);
            builder.AddComponentParameter(4, "Style", "height: 95%; width: 100%;");
            builder.AddComponentParameter(5, "Tabs", (RenderFragment)(tabs =>
            {
                tabs.OpenComponent<RadzenTabsItem>(0);
                tabs.AddComponentParameter(1, "Text", "Allgemein");
                tabs.AddComponentParameter(2, "ChildContent", (RenderFragment)renderGeneralTab);
                tabs.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void renderGeneralTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container");

            // Name
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-sm-6");
            builder.OpenElement(6, "label");
            builder.AddContent(7, "Name ");
            builder.OpenComponent<RadzenTextBox>(8);
            builder.AddComponentParameter(9, "Style", "width: 100%");
            builder.AddComponentParameter(10, "Value", User.Name);
            builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create(this, (string value) => User.Name = value));
            builder.AddComponentParameter(12, "ValueExpression", (Expression<Func<string>>)(() => User.Name));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(13);
            builder.AddComponentParameter(14, "For", (Expression<Func<string>>)(() => User.Name));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // E-Mail
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "row");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "col-sm-6");
            builder.OpenElement(19, "label");
            builder.AddContent(20, "E-Mail ");
            builder.OpenComponent<RadzenTextBox>(21);
            builder.AddComponentParameter(22, "Style", "width: 100%");
            builder.AddComponentParameter(23, "Value", User.Email);
            builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create(this, (string value) => User.Email = value));
            builder.AddComponentParameter(25, "ValueExpression", (Expression<Func<string>>)(() => User.Email));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(26);
            builder.AddComponentParameter(27, "For", (Expression<Func<string>>)(() => User.Email));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "col-sm-6 d-flex align-items-center");
            builder.OpenComponent<EmailErrorText>(30);
            builder.AddComponentParameter(31, "Error", visibleEmailError);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Department
            builder.OpenElement(32, "div");
            // The row is hidden with d-none instead of being left out, so the switch and drop-down
            // stay in the render tree.
            builder.AddAttribute(33, "class", "row " + (enableDepartment ? "" : "d-none"));
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col-sm-6");
            builder.AddContent(36, "Bereich");
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "d-flex mb-1");
            builder.OpenComponent<RadzenSwitch>(39);
            builder.AddAttribute(40, "class", "me-2");
            // Change runs onSwitch to clear the department and notify validation, while
            // ValueChanged only stores the switch state.
            builder.AddComponentParameter(41, "Change", EventCallback.Factory.Create(this, (bool args) => onSwitch(args)));
            builder.AddComponentParameter(42, "Value", enableDepartmentChange);
            builder.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create(this, (bool value) => enableDepartmentChange = value));
            builder.AddComponentParameter(44, "ValueExpression", (Expression<Func<bool>>)(() => enableDepartmentChange));
            builder.CloseComponent();
            builder.AddContent(45, "Einschränkung der Berechtigung auf Bereich aktivieren");
            builder.CloseElement();
            builder.OpenElement(46, "label");
            builder.OpenComponent<RadzenDropDown<int?>>(47);
            builder.AddComponentParameter(48, "Data", AllDepartments);
            builder.AddComponentParameter(49, "TextProperty", "Description");
            builder.AddComponentParameter(50, "ValueProperty", "Id");
            // Example: for a department-bound administrator currentUserDeptId has a value, so the
            // list stays disabled whatever the switch says; otherwise it follows the switch.
            builder.AddComponentParameter(51, "Disabled", currentUserDeptId.HasValue || !enableDepartmentChange);
            // Clearing is offered only when the signed-in user has no department, matching the
            // lock above.
            builder.AddComponentParameter(52, "AllowClear", !currentUserDeptId.HasValue);
            builder.AddComponentParameter(53, "Style", "width:100%");
            builder.AddComponentParameter(54, "Value", User.DepartmentId);
            builder.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create(this, (int? value) => User.DepartmentId = value));
            builder.AddComponentParameter(56, "ValueExpression", (Expression<Func<int?>>)(() => User.DepartmentId));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Rights
            builder.AddMarkupContent(57, "<div class=\"row mt-2\"><span class=\"h4\">Berechtigungen</span></div>");

            // Each region opens its own sequence space, so renderRightsRow can reuse the numbers 0
            // to 9 for all seven rows without clashing.
            builder.OpenRegion(58);
            renderRightsRow(builder, "<div class=\"col-sm-2\"><label> Gebäude </label></div>",
                User.PayingOfficeRight, value => User.PayingOfficeRight = value, () => User.PayingOfficeRight);
            builder.CloseRegion();

            builder.OpenRegion(59);
            renderRightsRow(builder, "<div class=\"col-sm-2\"><label> Gefährdungsbeurteilungen </label></div>",
                User.ChecklistsRight, value => User.ChecklistsRight = value, () => User.ChecklistsRight);
            builder.CloseRegion();

            builder.OpenRegion(60);
            renderRightsRow(builder, "<div class=\"col-sm-2\"><label> Mängel </label></div>",
                User.DefectsRight, value => User.DefectsRight = value, () => User.DefectsRight);
            builder.CloseRegion();

            builder.OpenRegion(61);
            renderRightsRow(builder, "<div class=\"col-sm-2\"><label> Maßnahmen </label></div>",
                User.ActionsRight, value => User.ActionsRight = value, () => User.ActionsRight);
            builder.CloseRegion();

            builder.OpenRegion(62);
            renderRightsRow(builder, "<div class=\"col-sm-2\"><label> Wirksamkeit </label></div>",
                User.EffectivenessRight, value => User.EffectivenessRight = value, () => User.EffectivenessRight);
            builder.CloseRegion();

            builder.OpenRegion(63);
            renderRightsRow(builder, "<div class=\"col-sm-2\"><label> Stammdaten </label></div>",
                User.MasterdataRight, value => User.MasterdataRight = value, () => User.MasterdataRight);
            builder.CloseRegion();

            builder.OpenRegion(64);
            renderRightsRow(builder, "<div class=\"col-sm-2\"><label> Administrator </label></div>",
                User.AdminRight, value => User.AdminRight = value, () => User.AdminRight);
            builder.CloseRegion();

            builder.CloseElement();
        }

        /// <summary>
        /// Renders one label and radio list bound through the given value, setter and expression,
        /// so one helper serves every RightsSettings property of User.
        /// </summary>
        private void renderRightsRow(RenderTreeBuilder builder, string labelMarkup, RightsSettings value,
            Action<RightsSettings> setValue, Expression<Func<RightsSettings>> valueExpression)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.AddMarkupContent(2, labelMarkup);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-sm-10");
            builder.OpenComponent<RadzenRadioButtonList<RightsSettings>>(5);
            builder.AddComponentParameter(6, "Value", value);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            // The expression ties the radio list to the right property of User for EditContext
            // field tracking.
            builder.AddComponentParameter(8, "ValueExpression", valueExpression);
            builder.AddComponentParameter(9, "Items", (RenderFragment)(items =>
            {
                // Items start at 0, 3 and 6 because each renderRightsItem uses sequence to
                // sequence+2, giving 0–2, 3–5 and 6–8 without overlap.
                renderRightsItem(items, 0, "Keine", RightsSettings.None);
                renderRightsItem(items, 3, "nur Lesen", RightsSettings.Read);
                renderRightsItem(items, 6, "Vollzugriff", RightsSettings.ReadWrite);
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Static because it reads no component state; all three sequence numbers it uses derive
        /// from the caller's starting value.
        /// </summary>
        private static void renderRightsItem(RenderTreeBuilder builder, int sequence, string text, RightsSettings value)
        {
            builder.OpenComponent<RadzenRadioButtonListItem<RightsSettings>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Text", text);
            builder.AddComponentParameter(sequence + 2, "Value", value);
            builder.CloseComponent();
        }
    }
}
