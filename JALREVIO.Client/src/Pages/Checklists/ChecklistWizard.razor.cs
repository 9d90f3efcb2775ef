/*
 * Renders and drives a three-step wizard that edits a ChecklistDTO: general data, the areas to
 * include, and the participating members. The render methods build the tree by hand, nesting an
 * EditForm, a spinner, a FluentValidation validator and a RadzenSteps control. They capture
 * references to the validator and the steps control so the event handlers can run rule sets and
 * send the user back to a step. The scope, paying office and building handlers copy testee data
 * into the DTO and rebuild selectableAreas through AreasForScope. On submit the selected areas and
 * the cleaned member list are written into the DTO before OnValidSubmit is raised to the parent.
 */
using BlazorPro.Spinkit;
using FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using System.Linq.Expressions;

namespace JALREVIO.Client.Pages.Checklists
{
    /// <summary>
    /// Edit form component whose markup is produced entirely in code by BuildRenderTree and the
    /// Build* helpers below. It exposes the captured EditForm through IFormComponent.
    /// </summary>
    [Authorize]
    public class ChecklistWizard : ComponentBase, IFormComponent
    {
        /// <summary>
        /// Separate validator instance used only by isModelValid, so the submit button can check
        /// the whole model against the "All" rule sets without going through the EditForm's
        /// validator.
        /// </summary>
        private  ChecklistDTOValidator modelValidator = new ChecklistDTOValidator();
        /// <summary>
        /// Captured in BuildLoaderContent; onSubmit and onStepChange set SelectedIndex on it to
        /// force the user back to the areas step (index 1) when validation fails.
        /// </summary>
        private RadzenSteps steps;
        /// <summary>
        /// Captured in BuildLoaderContent; it is null until the loader content has rendered, and
        /// onSubmit and onStepChange call Validate on it with specific rule sets.
        /// </summary>
        private Blazored.FluentValidation.FluentValidationValidator validator;
        /// <summary>
        /// Working list behind the areas step. Each item wraps an area and carries a Selected flag;
        /// onSubmit turns the selected items into ChecklistDTO.Areas, and the change handlers
        /// replace the whole list whenever the testee changes.
        /// </summary>
        private List<Selectable<IncludedAreaDTO>> selectableAreas = [];

        [CascadingParameter(Name = "MessageBox")]
        protected IMessageBox MessageBox { get; set; } = default!;

        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public ChecklistDTO ChecklistDTO { get; set; }

        [Parameter]
        public EventCallback OnValidSubmit { get; set; }

        [Parameter]
        public EventCallback OnCancel { get; set; }

        [Parameter]
        public EventCallback OnBack { get; set; }

        /// <summary>
        /// When true the wizard is view-only: inputs are disabled or read-only, the submit/cancel
        /// button is hidden and step changes skip validation.
        /// </summary>
        [Parameter]
        public bool Disabled { get; set; } = false;

        [CascadingParameter(Name = "IsLoading")]
        protected bool IsLoading { get; set; } = true;

        [Parameter]
        public List<Department> AllDepartments { get; set; } = [];

        [Parameter]
        public List<Person> AllPersons { get; set; } = [];

        [Parameter]
        public CompanyDTO CompanyDTO { get; set; } = new();

        [Parameter]
        public List<PayingOfficeSelectDTO> AllPayingOffices { get; set; } = [];

        [Parameter]
        public List<LocationSelectDTO> AllLocations { get; set; } = [];

        [Parameter]
        public List<MemberRole> AllMemberRoles { get; set; } = [];

        [Parameter]
        public List<Subdivision> AllSubdivisions { get; set; } = [];

        /// <summary>
        /// Needed by every area lookup: each scope's Id is matched against ChecklistDTO.Scope, and
        /// its TesteeScope and HasDerivedAreas decide where areas come from.
        /// </summary>
        [Parameter]
        public List<AreaScope> AllScopes { get; set; } = [];

        /// <summary>
        /// Catalog areas used by AreasForScope for scopes without derived areas, filtered by each
        /// area's Scope id.
        /// </summary>
        [Parameter]
        public List<IncludedAreaDTO> AllCatalogAreas { get; set; } = [];

        [Inject]
        private AuthenticationStateProvider auth { get; set; } = default!;

        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it is only available after the first
        /// render.
        /// </summary>
        public EditForm Form { get; set; }

        /// <summary>
        /// Resets the wizard to the first step on every parameter update, but builds
        /// selectableAreas only while the list is empty. Edits made to the selection therefore
        /// survive later parameter updates, while an empty result is recomputed on the next call.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (ChecklistDTO is not null)
            {
                ChecklistDTO.DisplayStep = 0;
            }

            if (selectableAreas.Count == 0)
            {

                // A null ChecklistDTO or an unknown scope id leaves areaScope null, and then no
                // area list is built.
                var areaScope = AllScopes.Find(x => x.Id == ChecklistDTO?.Scope);

                // Chooses the testee's own areas by scope type: the paying office's for
                // payingoffice, the building's for building, and the company's for any other type.
                var adders = areaScope?.TesteeScope switch
                {
                    TesteeScope.payingoffice => ChecklistDTO.PayingOfficeSelectDTO?.IncludedAreas,
                    TesteeScope.building => ChecklistDTO.LocationSelectDTO?.IncludedAreas,
                    _ => CompanyDTO?.IncludedAreas
                };

                // AreasForScope may return the testee list unchanged, so v can still be null when
                // the chosen testee has no area list.
                var v = areaScope is null ? null : AreasForScope(areaScope.Id, adders);

                if (v is not null)
                {
                    // Restores the saved selection: an area is selected if its Id appears among
                    // the checklist's AreaIds. Sub-areas are kept only when already selected. For
                    // example, with top-level A not saved, sub-area B saved and sub-area C not
                    // saved, the list holds A (unselected) and B (selected), and C is dropped.
                    selectableAreas = v.OrderBy(x => x.Sort).Select(x => new Selectable<IncludedAreaDTO>
                    {
                        Selected = ChecklistDTO!.Areas.Select(y => y.AreaId).Contains(x.Id),
                        Description = x.FullDescription,
                        Item = x,
                    }).Where(x => x.Selected || !(x.Item.IsSubArea)).ToList();
                }
            }
        }

        /// <summary>
        /// Runs the full validation and, on success, writes the wizard's working state back into
        /// the DTO before notifying the parent.
        /// </summary>
        private async Task onSubmit()
        {
            // Validate returns a plain bool here, covering the rule sets tagged "All".
            var r = validator.Validate(options => { options.IncludeRuleSets("All"); });

            if (r)
            {
                // Replaces the checklist's area links with one entry per selected item, each
                // stamped with the checklist's Id.
                ChecklistDTO.Areas = selectableAreas.Where(x => x.Selected).Select(x => new ChecklistAreasDTO { ChecklistId = ChecklistDTO.Id, AreaId = x.Item.Id }).ToList();

                // Drops member rows that have no person chosen (PersonId 0), so only real members
                // remain; the rest receive the checklist Id.
                ChecklistDTO.ChecklistsMembers.RemoveAll(x => x.PersonId == 0);
                foreach (var m in ChecklistDTO.ChecklistsMembers)
                    m.ChecklistId = ChecklistDTO.Id;

                // Raised only after the DTO has been updated, so the parent sees the final areas
                // and members.
                await OnValidSubmit.InvokeAsync();
            }
            else
            {
                // When full validation fails, checks the "Tab1" rule set with DisplayStep set to
                // 1. The previous step is remembered so it can be restored if that rule set
                // passes.
                var s = ChecklistDTO.DisplayStep;
                ChecklistDTO.DisplayStep = 1;
                var r2 = validator.Validate(options => { options.IncludeRuleSets("Tab1"); });
                if (!r2)
                {
                    // The "Tab1" rules failed, so the steps control jumps to index 1 and
                    // DisplayStep stays at 1 to match.
                    steps.SelectedIndex = 1;
                }
                else
                {
                    // The failure lies elsewhere, so the user stays on the step they were on.
                    ChecklistDTO.DisplayStep = s;
                }
            }
        }

        /// <summary>
        /// Handles a new scope choice from the type dropdown. The item arrives as an object and is
        /// acted on only when it is an int scope id.
        /// </summary>
        private void onScopeChange(object item)
        {
            if (item is int scope)
            {
                // The null-forgiving operator assumes the id came from AllScopes, since the
                // dropdown's Data is that same list.
                ChecklistDTO!.TesteeScope = AllScopes.Find(x => x.Id == scope)!.TesteeScope;

                // An organisation-wide checklist takes its testee from the company itself, so no
                // paying office or building selection is needed.
                if (ChecklistDTO.TesteeScope == TesteeScope.organisation)
                {
                    //
                    // Copy relevant information from the company
                    //
                    ChecklistDTO.DepartmentId = CompanyDTO.DepartmentId;
                    ChecklistDTO.DepartmentDescription = CompanyDTO.DepartmentDescription;
                    ChecklistDTO.ResponsibleId = CompanyDTO.ResponsibleId;
                    ChecklistDTO.ResponsibleDescription = CompanyDTO.ResponsibleDescription;
                    ChecklistDTO.TesteeDescription = CompanyDTO.Description;
                    ChecklistDTO.TesteeAddress = CompanyDTO.Address;

                    // Location and paying office are cleared so that no earlier selection from
                    // another scope type stays attached to the DTO.
                    ChecklistDTO.LocationId = null;
                    ChecklistDTO.LocationSelectDTO = null;

                    ChecklistDTO.PayingOfficeId = null;
                    ChecklistDTO.PayingOfficeSelectDTO = null;

                    //
                    // Set the selectable areas
                    //
                    selectableAreas = AreasForScope(scope, CompanyDTO.IncludedAreas)
                        .OrderBy(x => x.Sort).Select(x => new Selectable<IncludedAreaDTO>
                        {
                            Selected = !x.IsSubArea,
                            Description = x.FullDescription,
                            Item = x,
                        }).Where(x => x.Selected || !(x.Item.IsSubArea)).ToList();


                }
                else
                {
                    //
                    // Clear the location
                    //
                    ChecklistDTO.LocationId = null;
                    // For building or paying office scopes the testee must be picked in the next
                    // dropdown, so earlier testee data is wiped.
                    ChecklistDTO.LocationSelectDTO = null;

                    ChecklistDTO.PayingOfficeId = null;
                    ChecklistDTO.PayingOfficeSelectDTO = null;

                    ChecklistDTO.TesteeDescription = "";
                    ChecklistDTO.TesteeAddress = "";


                    //
                    // Clear selectable areas until location has been seleccted
                    //
                    selectableAreas = [];                        
                }


            }
        }

        /// <summary>
        /// Handles a change in the paying office dropdown. Clearing the dropdown passes null, which
        /// removes the paying office and empties the area list.
        /// </summary>
        private void onPOChange(object item)
        {
            if(item is null)
            {
                ChecklistDTO.PayingOfficeId = null;
                ChecklistDTO.PayingOfficeSelectDTO = null;

                selectableAreas = [];
                return;
            }

            if (item is int poId)
            {
                // Looks up the chosen paying office to copy its department, location text, address
                // and responsible person into the DTO.
                var s = AllPayingOffices.Find(x => x.Id == poId);


                ChecklistDTO.PayingOfficeId = poId;
                ChecklistDTO.DepartmentId = s.DepartmentId;
                ChecklistDTO.DepartmentDescription = s.DepartmentDescription;
                ChecklistDTO.TesteeDescription = s.LocationDescription;
                ChecklistDTO.TesteeAddress = s.LocationAddress;
                ChecklistDTO.ResponsibleId = s.ResponsibleId;
                ChecklistDTO.ResponsibleDescription = s.ResponsibleDescription;


                // Rebuilt as in onScopeChange: all top-level areas of the current scope selected,
                // no sub-areas.
                selectableAreas = AreasForScope(ChecklistDTO.Scope, s.IncludedAreas)
                    .OrderBy(x => x.Sort).Select(x => new Selectable<IncludedAreaDTO>
                {
                    Selected = !x.IsSubArea,
                    Description = x.FullDescription,
                    Item = x,
                }).Where(x => x.Selected || !(x.Item.IsSubArea)).ToList();
            }

        }

        /// <summary>
        /// Handles a change in the building dropdown; like onPOChange, but it also clears any
        /// paying office first so only one testee kind stays set.
        /// </summary>
        private void onLocationChange(object item)
        {
            if (item is null)
            {
                // Clearing the building empties the area list until a new building is chosen.
                ChecklistDTO.LocationId = null;
                selectableAreas = [];
                return;
            }
            if (item is int locationId)
            {
                ChecklistDTO.PayingOfficeId = null;
                ChecklistDTO.PayingOfficeSelectDTO = null;

                // The building's own description becomes the testee description, unlike a paying
                // office, which supplies its location's description.
                var s = AllLocations.Find(x => x.Id == locationId);

                ChecklistDTO.DepartmentId = s.DepartmentId;
                ChecklistDTO.DepartmentDescription = s.DepartmentDescription;
                ChecklistDTO.TesteeDescription = s.Description;
                ChecklistDTO.TesteeAddress = s.Address;
                ChecklistDTO.ResponsibleId = s.ResponsibleId;
                ChecklistDTO.ResponsibleDescription = s.ResponsibleDescription;

                // Same rebuild as the other handlers: only top-level areas, all selected.
                selectableAreas = AreasForScope(ChecklistDTO.Scope, s.IncludedAreas)
                                    .OrderBy(x => x.Sort).Select(x => new Selectable<IncludedAreaDTO>
                {
                    Selected = !x.IsSubArea,
                    Description = x.FullDescription,
                    Item = x,
                }).Where(x => x.Selected || !(x.Item.IsSubArea)).ToList();
            }
        }

        /// <summary>
        /// Picks the source of areas for a scope. When the scope has derived areas, it returns the
        /// testee's own list (the same list reference, possibly null). Otherwise it returns a new
        /// list of the catalog areas whose Scope equals the scope id, e.g. catalog areas with Scope
        /// 3 for scope 3.
        /// </summary>
        private List<IncludedAreaDTO> AreasForScope(int scope, List<IncludedAreaDTO> testeeAreas)
        {
            // The null-forgiving operator means an unknown scope id throws here rather than
            // returning an empty list.
            var t = AllScopes.Find(x => x.Id == scope);
            var adders =
                t!.HasDerivedAreas
                ? testeeAreas
                : AllCatalogAreas.Where(x => x.Scope == scope).ToList();

            return adders;
        }

        /// <summary>
        /// Called by RadzenSteps on each step change. Moving to the members step (index 2) in edit
        /// mode first checks the "Tab1" rule set.
        /// </summary>
        private void onStepChange(int step)
        {
            if (Disabled == false && step > 1)
            {
                ChecklistDTO.DisplayStep = 1;
                var r2 = validator.Validate(options => { options.IncludeRuleSets("Tab1"); });
                if (!r2)
                {
                    // On failure the user is held on the areas step, and DisplayStep is left at 1
                    // to match.
                    steps.SelectedIndex = 1;
                    return;
                }

            }
            // Reached in view-only mode, for steps 0 and 1, or after "Tab1" passes.
            ChecklistDTO.DisplayStep = step;
        }

        /// <summary>
        /// Given to SubmitCancelButton as IsModelValid. Any model that is not a ChecklistDTO counts
        /// as invalid; otherwise the whole "All" rule set decides.
        /// </summary>
        private bool isModelValid(object model)
        {
            if (model is ChecklistDTO p)
            {
                return modelValidator.Validate(p, opts => { opts.IncludeRuleSets("All"); }).IsValid;
            }

            return false;
        }

        /// <summary>
        /// Forwards to the parent; passed to SubmitCancelButton as its cancel action.
        /// </summary>
        public async Task onCancel()
        {
            await OnCancel.InvokeAsync();
        }


        /// <summary>
        /// Forwards to the parent; bound to the back-arrow button in the title bar.
        /// </summary>
        public async Task onBack()
        {
            await OnBack.InvokeAsync();
        }

        /// <summary>
        /// Root of the render tree: an EditForm over ChecklistDTO whose child content ignores the
        /// EditContext argument and renders BuildFormContent. The EditForm instance is captured
        /// into Form.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", ChecklistDTO);
            builder.AddComponentParameter(2, "class", "container d-sm-flex flex-column");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.AddComponentReferenceCapture(4, value => Form = (EditForm)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Title bar with the back button, title and submit/cancel button, followed by the content
        /// row. The content is wrapped in a spinner that shows BuildLoaderContent.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            //
            // Title bar
            //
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

            builder.OpenComponent<SubmitCancelButton>(10);
            builder.AddComponentParameter(11, "Style", "margin-left: 10px");
            // The button calls isModelValid itself, and its submit goes through onSubmit so that
            // areas and members are written back first.
            builder.AddComponentParameter(12, "IsModelValid", new Func<object, bool>(isModelValid));
            builder.AddComponentParameter(13, "OnSubmit", EventCallback.Factory.Create(this, onSubmit));
            builder.AddComponentParameter(14, "OnCancel", EventCallback.Factory.Create(this, onCancel));
            // Hidden in view-only mode, so a disabled wizard cannot be submitted or cancelled
            // through it.
            builder.AddComponentParameter(15, "Visible", !Disabled);
            builder.CloseComponent();

            builder.CloseElement();

            //
            // Content
            //
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "row jalrevio-content");
            builder.OpenComponent<SpinLoader>(18);
            builder.AddComponentParameter(19, "Center", true);
            // IsLoading comes from the cascading value and defaults to true when none is cascaded.
            builder.AddComponentParameter(20, "IsLoading", IsLoading);
            builder.AddComponentParameter(21, "ContentTemplate", (RenderFragment)BuildLoaderContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Adds the FluentValidation validator and the step control. Both are captured into fields
        /// used by the event handlers.
        /// </summary>
        private void BuildLoaderContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Blazored.FluentValidation.FluentValidationValidator>(0);
            // Field-level validation in the form runs the "Tab0" rule set. The "Tab1" and "All"
            // sets run only through the explicit Validate calls.
            builder.AddComponentParameter(1, "RuleSets", new[] { "Tab0" });
            builder.AddComponentParameter(2, "DisableAssemblyScanning", true);
            builder.AddComponentReferenceCapture(3, value => validator = (Blazored.FluentValidation.FluentValidationValidator)value);
            builder.CloseComponent();

            builder.OpenComponent<RadzenSteps>(4);
            builder.AddComponentParameter(5, "NextText", "Weiter");
            builder.AddComponentParameter(6, "PreviousText", "Zurück");
            builder.AddComponentParameter(7, "Change", EventCallback.Factory.Create<int>(this, onStepChange));
            builder.AddComponentParameter(8, "Steps", (RenderFragment)BuildSteps);
            builder.AddComponentReferenceCapture(9, value => steps = (RadzenSteps)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds three steps in fixed order; their indices 0, 1 and 2 are the values onStepChange
        /// and the SelectedIndex assignments rely on.
        /// </summary>
        private void BuildSteps(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenStepsItem>(0);
            builder.AddComponentParameter(1, "Text", "Allgemeines");
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildGeneralStep);
            builder.CloseComponent();

            builder.OpenComponent<RadzenStepsItem>(3);
            builder.AddComponentParameter(4, "Text", "Kategorien");
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildAreasStep);
            builder.CloseComponent();

            builder.OpenComponent<RadzenStepsItem>(6);
            builder.AddComponentParameter(7, "Text", "Teilnehmende");
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)BuildMembersStep);
            builder.CloseComponent();
        }

        /// <summary>
        /// First step: number, scope, date, testee picker, address, subdivision, responsible person
        /// and remark. Each bound input pairs Value with a ValueChanged lambda that writes into
        /// ChecklistDTO, plus a ValueExpression for validation messages.
        /// </summary>
        private void BuildGeneralStep(RenderTreeBuilder builder)
        {
            //
            // Number, type and date
            //
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-6");
            builder.OpenElement(4, "label");
            builder.AddMarkupContent(5, "GBU-Nr. ");
            builder.OpenComponent<RadzenTextBox>(6);
            builder.AddComponentParameter(7, "Style", "width: 100%");
            builder.AddComponentParameter(8, "Placeholder", "Wird vergeben...");
            // The number is always disabled; it stays empty until one is assigned elsewhere.
            builder.AddComponentParameter(9, "Disabled", true);
            builder.AddComponentParameter(10, "Value", ChecklistDTO.No);
            builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ChecklistDTO.No = value));
            builder.AddComponentParameter(12, "ValueExpression", (Expression<Func<string>>)(() => ChecklistDTO.No));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-sm-3");
            builder.OpenElement(15, "label");
            builder.AddMarkupContent(16, "Typ");
            builder.OpenComponent<RadzenDropDown<int>>(17);
            builder.AddComponentParameter(18, "Style", "width: 100%");
            builder.AddComponentParameter(19, "Data", AllScopes);
            // Change runs onScopeChange for the side effects on testee data and areas, while
            // ValueChanged stores the new scope id itself.
            builder.AddComponentParameter(20, "Change", EventCallback.Factory.Create<object>(this, onScopeChange));
            // The scope is locked once CntWork is above zero, as are the paying office and
            // building pickers below.
            builder.AddComponentParameter(21, "Disabled", Disabled || ChecklistDTO.CntWork > 0);
            builder.AddComponentParameter(22, "TextProperty", "Description");
            builder.AddComponentParameter(23, "ValueProperty", "Id");
            builder.AddComponentParameter(24, "Value", ChecklistDTO.Scope);
            builder.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<int>(this, value => ChecklistDTO.Scope = value));
            builder.AddComponentParameter(26, "ValueExpression", (Expression<Func<int>>)(() => ChecklistDTO.Scope));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "col-sm-3");
            builder.OpenElement(29, "label");
            builder.AddMarkupContent(30, "Durchgeführt am ");
            builder.OpenComponent<RadzenDatePicker<DateTime?>>(31);
            builder.AddComponentParameter(32, "Style", "width: 100%");
            builder.AddComponentParameter(33, "DateFormat", "dd.MM.yyyy");
            builder.AddComponentParameter(34, "Disabled", Disabled);
            builder.AddComponentParameter(35, "Value", ChecklistDTO.TargetDate);
            builder.AddComponentParameter(36, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => ChecklistDTO.TargetDate = value));
            builder.AddComponentParameter(37, "ValueExpression", (Expression<Func<DateTime?>>)(() => ChecklistDTO.TargetDate));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            //
            // Testee and address
            //
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "row");

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "col-sm-6");
            // Only one of the three testee pickers renders, chosen by TesteeScope. The branches
            // use separate sequence number ranges so Blazor's diffing tells them apart when the
            // scope changes.
            if (ChecklistDTO.TesteeScope == TesteeScope.payingoffice)
            {
                builder.OpenElement(42, "label");
                builder.AddMarkupContent(43, "Auswahl Geschäftsstelle");
                builder.OpenComponent<RadzenDropDown<int?>>(44);
                builder.AddComponentParameter(45, "Data", AllPayingOffices);
                builder.AddComponentParameter(46, "TextProperty", "Description");
                builder.AddComponentParameter(47, "ValueProperty", "Id");
                builder.AddComponentParameter(48, "AllowClear", true);
                builder.AddComponentParameter(49, "AllowFiltering", true);
                builder.AddComponentParameter(50, "FilterCaseSensitivity", FilterCaseSensitivity.CaseInsensitive);
                builder.AddComponentParameter(51, "Change", EventCallback.Factory.Create<object>(this, onPOChange));
                builder.AddComponentParameter(52, "Disabled", Disabled || ChecklistDTO.CntWork > 0);
                builder.AddComponentParameter(53, "Style", "width:100%");
                builder.AddComponentParameter(54, "Value", ChecklistDTO.PayingOfficeId);
                builder.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => ChecklistDTO.PayingOfficeId = value));
                builder.AddComponentParameter(56, "ValueExpression", (Expression<Func<int?>>)(() => ChecklistDTO.PayingOfficeId));
                builder.CloseComponent();
                builder.OpenComponent<ValidationMessage<int?>>(57);
                builder.AddComponentParameter(58, "For", (Expression<Func<int?>>)(() => ChecklistDTO.PayingOfficeId));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else if (ChecklistDTO.TesteeScope == TesteeScope.building)
            {
                builder.OpenElement(59, "label");
                builder.AddMarkupContent(60, "Auswahl Gebäude");
                builder.OpenComponent<RadzenDropDown<int?>>(61);
                builder.AddComponentParameter(62, "Data", AllLocations);
                builder.AddComponentParameter(63, "TextProperty", "Description");
                builder.AddComponentParameter(64, "ValueProperty", "Id");
                builder.AddComponentParameter(65, "AllowClear", true);
                builder.AddComponentParameter(66, "AllowFiltering", true);
                builder.AddComponentParameter(67, "FilterCaseSensitivity", FilterCaseSensitivity.CaseInsensitive);
                builder.AddComponentParameter(68, "Change", EventCallback.Factory.Create<object>(this, onLocationChange));
                builder.AddComponentParameter(69, "Disabled", Disabled || ChecklistDTO.CntWork > 0);
                builder.AddComponentParameter(70, "Style", "width:100%");
                builder.AddComponentParameter(71, "Value", ChecklistDTO.LocationId);
                builder.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => ChecklistDTO.LocationId = value));
                builder.AddComponentParameter(73, "ValueExpression", (Expression<Func<int?>>)(() => ChecklistDTO.LocationId));
                builder.CloseComponent();
                builder.OpenComponent<ValidationMessage<int?>>(74);
                builder.AddComponentParameter(75, "For", (Expression<Func<int?>>)(() => ChecklistDTO.LocationId));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else if (ChecklistDTO.TesteeScope == TesteeScope.organisation)
            {
                builder.OpenElement(76, "label");
                builder.AddMarkupContent(77, "Unternehmen");
                builder.OpenComponent<RadzenTextBox>(78);
                builder.AddComponentParameter(79, "Style", "width: 100%");
                // Shown read-only from CompanyDTO, since an organisation scope has no testee to
                // pick.
                builder.AddComponentParameter(80, "Value", CompanyDTO.Description);
                builder.AddComponentParameter(81, "ReadOnly", true);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "col-sm-6");
            builder.OpenElement(84, "label");
            builder.AddMarkupContent(85, "Adresse");
            builder.OpenComponent<RadzenTextBox>(86);
            builder.AddComponentParameter(87, "Style", "width: 100%");
            // Read-only; filled by the scope, paying office and building handlers.
            builder.AddComponentParameter(88, "Value", ChecklistDTO.TesteeAddress);
            builder.AddComponentParameter(89, "ReadOnly", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            //
            // Subdivision and responsible person
            //
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "row");

            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "col-sm-6");
            builder.OpenElement(94, "label");
            builder.AddMarkupContent(95, "Teilbegehung");
            builder.OpenComponent<ExtendableSubdivisionDropDown>(96);
            builder.AddComponentParameter(97, "Data", AllSubdivisions);
            // ValueFieldName is handed to ExtendableSubdivisionDropDown as the string
            // "SubdivisionId"; no ValueExpression is passed here.
            builder.AddComponentParameter(98, "ValueFieldName", "SubdivisionId");
            builder.AddComponentParameter(99, "Disabled", Disabled);
            builder.AddComponentParameter(100, "Value", ChecklistDTO.SubdivisionId);
            builder.AddComponentParameter(101, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => ChecklistDTO.SubdivisionId = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "col-sm-6");
            builder.OpenElement(104, "label");
            builder.AddMarkupContent(105, "Verantwortlicher");
            builder.OpenComponent<RadzenTextBox>(106);
            builder.AddComponentParameter(107, "Style", "width: 100%");
            // Read-only; the responsible person always comes from the company, paying office or
            // building.
            builder.AddComponentParameter(108, "Value", ChecklistDTO.ResponsibleDescription);
            builder.AddComponentParameter(109, "ReadOnly", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            //
            // Remark
            //
            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "class", "row");

            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "class", "col-sm-6");
            builder.OpenElement(114, "label");
            builder.AddMarkupContent(115, "Bemerkung");
            builder.OpenComponent<RadzenTextArea>(116);
            builder.AddComponentParameter(117, "Style", "width: 100%; height: 100%");
            // In view-only mode the remark is read-only rather than disabled.
            builder.AddComponentParameter(118, "ReadOnly", Disabled);
            builder.AddComponentParameter(119, "Value", ChecklistDTO.Remark);
            builder.AddComponentParameter(120, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ChecklistDTO.Remark = value));
            builder.AddComponentParameter(121, "ValueExpression", (Expression<Func<string>>)(() => ChecklistDTO.Remark));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(122);
            builder.AddComponentParameter(123, "For", (Expression<Func<string>>)(() => ChecklistDTO.Remark));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Second step: lists selectableAreas for the user to pick from. The Selected flags on
        /// these items are what onSubmit turns into ChecklistDTO.Areas.
        /// </summary>
        private void BuildAreasStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row this-selectable");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-12");
            builder.OpenComponent<SelectableItemList<IncludedAreaDTO>>(4);
            builder.AddComponentParameter(5, "FieldName", "ChecklistItems");
            builder.AddComponentParameter(6, "SelectableItems", selectableAreas);
            builder.AddComponentParameter(7, "Heading", "Kategorie");
            // Shown while selectableAreas is empty, e.g. after choosing a building or paying
            // office scope but before picking the testee.
            builder.AddComponentParameter(8, "EmptyText", "Kein Objekt für die Beurteilung ausgewählt");
            builder.AddComponentParameter(9, "Disabled", Disabled);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Third step: edits ChecklistDTO.ChecklistsMembers in place, since the list itself is
        /// passed. onSubmit then removes rows with PersonId 0 and sets ChecklistId on the rest.
        /// </summary>
        private void BuildMembersStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row this-selectable");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-12");
            builder.OpenComponent<PersonList>(4);
            builder.AddComponentParameter(5, "FieldName", "ResponsibleDescription");
            builder.AddComponentParameter(6, "Members", ChecklistDTO.ChecklistsMembers);
            builder.AddComponentParameter(7, "AllPersons", AllPersons);
            builder.AddComponentParameter(8, "AllMemberRoles", AllMemberRoles);
            builder.AddComponentParameter(9, "Disabled", Disabled);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
