/*
 * Renders a paying office as a five-step Radzen wizard inside an EditForm, built by hand with
 * RenderTreeBuilder: general data, three steps drawn by PayingOfficeWizardStep, and a summary.
 * Moving forward and submitting run the FluentValidation rule sets "Tab0" to "Tab3" through the
 * captured validator. Before each check, DisplayStep is set to that tab, and the stepper is sent
 * back to the first tab that fails. OnParametersSet resets the step, gives new offices the user's
 * department and collects the fixed properties. Reaching the summary collects the selected
 * properties. The header buttons hand back, cancel and valid submit to the parent's callbacks.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.DTOs;
using Blazored.FluentValidation;
using BlazorPro.Spinkit;
using FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Shared;
using Radzen.Blazor;


namespace JALREVIO.Client.Pages.PayingOffices;

[Authorize]
public class PayingOfficeWizard : ComponentBase, IFormComponent
{
    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox? MessageBox { get; set; }

    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public PayingOfficeDTO PayingOfficeDTO { get; set; }

    [Parameter]
    public EventCallback OnValidSubmit { get; set; }

    [Parameter]
    public EventCallback OnCancel { get; set; }

    [Parameter]
    public EventCallback OnBack { get; set; }

    /// <summary>
    /// Read-only mode: hides submit and cancel, disables the person dropdown, makes the remark
    /// read-only, is handed to every wizard step, and turns off the per-tab checks in onStepChange.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Read once in OnInitializedAsync to learn the current user's department.
    /// </summary>
    [Inject]
    private AuthenticationStateProvider auth { get; set; }

    /// <summary>
    /// Starts as true until a cascaded value arrives, and is passed on to the SpinLoader that wraps
    /// all step content.
    /// </summary>
    [CascadingParameter(Name = "IsLoading")]
    protected bool IsLoading { get; set; } = true;


    [Parameter]
    public List<Department> AllDepartments { get; set; } = [];

    /// <summary>
    /// Items offered by the responsible-person dropdown on the first step.
    /// </summary>
    [Parameter]
    public List<Person> AllPersons { get; set; } = [];

    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it is null until the first render.
    /// </summary>
    public EditForm Form { get; set; }

    /// <summary>
    /// Empty until the stepper first moves to index 4 (the summary), and recomputed on each such
    /// move.
    /// </summary>
    List<PayingOfficePropertyDTO> selectedPropertiesWithAreas = [];

    /// <summary>
    /// Recomputed in every OnParametersSet, so it follows the current DTO's Properties.
    /// </summary>
    List<PayingOfficePropertyDTO> fixedProperties = [];

    /// <summary>
    /// Captured during rendering. Writing SelectedIndex moves the stepper back to a tab that failed
    /// validation.
    /// </summary>
    RadzenSteps steps;

    /// <summary>
    /// Captured during rendering and used by onSubmit and onStepChange to run single rule sets
    /// against the form's edit context.
    /// </summary>
    FluentValidationValidator validator;

    /// <summary>
    /// Null until OnInitializedAsync has run, and stays null when the user yields no department, in
    /// which case new offices keep their DepartmentId.
    /// </summary>
    private int? currentUserDeptId;

    /// <summary>
    /// Standalone instance used by isModelValid, so that check returns a result without going
    /// through the EditForm's validator.
    /// </summary>
    private PayingOfficeDTOValidator modelValidator = new();

    /// <summary>
    /// The EditContext handed to the child content is ignored, and every input reads and writes
    /// PayingOfficeDTO directly. Sequence numbers are constants per call site, as the renderer's
    /// diffing expects.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Model", PayingOfficeDTO);
        builder.AddComponentParameter(2, "class", "container d-sm-flex flex-column");
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => renderFormContent));
        builder.AddComponentReferenceCapture(4, value => Form = (EditForm)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Header row with the back button, title and submit/cancel buttons, then the content row,
    /// whose body is rendered only through the SpinLoader template.
    /// </summary>
    private void renderFormContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row jalrevio-title");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-sm-flex");
        builder.OpenComponent<RadzenButton>(4);
        builder.AddComponentParameter(5, "Icon", "arrow_back");
        builder.AddComponentParameter(6, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(onBack)));
        builder.CloseComponent();
        builder.OpenElement(7, "h3");
        builder.AddAttribute(8, "class", "mb-0 ms-2");
        builder.AddContent(9, Title);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<SubmitCancelButton>(10);
        builder.AddComponentParameter(11, "Style", "margin-left: 10px");
        // SubmitCancelButton receives isModelValid, which runs the "All" rule set on whatever
        // model it is given.
        builder.AddComponentParameter(12, "IsModelValid", new Func<object, bool>(isModelValid));
        builder.AddComponentParameter(13, "OnSubmit", EventCallback.Factory.Create(this, new Func<Task>(onSubmit)));
        builder.AddComponentParameter(14, "OnCancel", EventCallback.Factory.Create(this, new Func<Task>(onCancel)));
        // Submit and cancel are hidden whenever the wizard is Disabled.
        builder.AddComponentParameter(15, "Visible", !Disabled);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "row jalrevio-content");
        builder.OpenComponent<SpinLoader>(18);
        builder.AddComponentParameter(19, "Center", true);
        builder.AddComponentParameter(20, "IsLoading", IsLoading);
        builder.AddAttribute(21, "ContentTemplate", (RenderFragment)renderContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void renderContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FluentValidationValidator>(0);
        // Lists the four tab rule sets for validation started by the form itself. onSubmit and
        // onStepChange choose rule sets explicitly instead.
        builder.AddComponentParameter(1, "RuleSets", new[] { "Tab0", "Tab1", "Tab2", "Tab3" });
        builder.AddComponentParameter(2, "DisableAssemblyScanning", true);
        builder.AddComponentReferenceCapture(3, value => validator = (FluentValidationValidator)value);
        builder.CloseComponent();

        // Step components read and edit the same DTO instance through the cascade named
        // "PayingOffice".
        builder.OpenComponent<CascadingValue<PayingOfficeDTO>>(4);
        builder.AddComponentParameter(5, "Value", PayingOfficeDTO);
        builder.AddComponentParameter(6, "Name", "PayingOffice");
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)renderSteps);
        builder.CloseComponent();
    }

    private void renderSteps(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenSteps>(0);
        builder.AddComponentParameter(1, "NextText", "Weiter");
        builder.AddComponentParameter(2, "PreviousText", "Zurück");
        // Each stepper move calls onStepChange with the new index: 0 general, 1 to 3 wizard steps,
        // 4 summary.
        builder.AddComponentParameter(3, "Change", EventCallback.Factory.Create<int>(this, new Action<int>(onStepChange)));
        builder.AddAttribute(4, "Steps", (RenderFragment)(stepsBuilder =>
        {
            stepsBuilder.OpenComponent<RadzenStepsItem>(0);
            stepsBuilder.AddComponentParameter(1, "Text", "Allgemeines");
            stepsBuilder.AddAttribute(2, "ChildContent", (RenderFragment)renderGeneralStep);
            stepsBuilder.CloseComponent();

            // Steps 1 to 3 share one component and differ only in step number and title. The outer
            // sequences 3, 4 and 5 each open a region, so the inner numbering can restart at 0.
            renderWizardStepItem(stepsBuilder, 3, "Art der Geschäftsstelle", 1, "Um was für eine Geschäftsstelle handelt es sich?");
            renderWizardStepItem(stepsBuilder, 4, "Eigenschaften", 2, "Eigenschaften der Geschäftsstelle");
            renderWizardStepItem(stepsBuilder, 5, "Weitere Optionen", 3, "Weitere Optionen der Geschäftsstelle");

            stepsBuilder.OpenComponent<RadzenStepsItem>(6);
            stepsBuilder.AddComponentParameter(7, "Text", "Zusammenfassung");
            stepsBuilder.AddAttribute(8, "ChildContent", (RenderFragment)renderSummaryStep);
            stepsBuilder.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(5, value => steps = (RadzenSteps)value);
        builder.CloseComponent();
    }

    private void renderGeneralStep(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-sm-6");
        builder.OpenElement(4, "label");
        builder.AddContent(5, "Bezeichnung der Geschäftsstelle ");
        builder.OpenComponent<RadzenTextBox>(6);
        builder.AddComponentParameter(7, "Style", "width: 100%");
        // The description is always read-only, whatever the value of Disabled, even though a
        // ValueChanged binding is wired.
        builder.AddComponentParameter(8, "ReadOnly", true);
        builder.AddComponentParameter(9, "Value", PayingOfficeDTO.Description);
        builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => PayingOfficeDTO.Description = value));
        builder.AddComponentParameter(11, "ValueExpression", (Expression<Func<string>>)(() => PayingOfficeDTO.Description));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-sm-6");
        builder.OpenElement(14, "label");
        builder.AddContent(15, "Verantwortliche Person");
        builder.OpenComponent<ExtendablePersonDropDown>(16);
        builder.AddComponentParameter(17, "Data", AllPersons);
        builder.AddComponentParameter(18, "ValueFieldName", "ResponsibleId");
        builder.AddComponentParameter(19, "Disabled", Disabled);
        builder.AddComponentParameter(20, "Value", PayingOfficeDTO.ResponsibleId);
        builder.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => PayingOfficeDTO.ResponsibleId = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "row");
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "col-sm-6");
        builder.OpenElement(26, "label");
        builder.AddContent(27, "Bereich");
        builder.OpenComponent<RadzenTextBox>(28);
        builder.AddComponentParameter(29, "Style", "width: 100%");
        // Shows the Department navigation's description and renders empty when Department is null.
        builder.AddComponentParameter(30, "Value", PayingOfficeDTO.Department?.Description);
        builder.AddComponentParameter(31, "ReadOnly", true);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "row");
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "col-sm-6");
        builder.OpenElement(36, "label");
        builder.AddContent(37, "Bemerkung");
        builder.OpenComponent<RadzenTextArea>(38);
        builder.AddComponentParameter(39, "Style", "width: 100%; height: 100%");
        builder.AddComponentParameter(40, "ReadOnly", Disabled);
        builder.AddComponentParameter(41, "Value", PayingOfficeDTO.Remark);
        builder.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => PayingOfficeDTO.Remark = value));
        builder.AddComponentParameter(43, "ValueExpression", (Expression<Func<string>>)(() => PayingOfficeDTO.Remark));
        builder.CloseComponent();
        // Remark is the only field on this step with its own validation message.
        builder.OpenComponent<ValidationMessage<string>>(44);
        builder.AddComponentParameter(45, "For", (Expression<Func<string>>)(() => PayingOfficeDTO.Remark));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Wraps the item in a region keyed by sequence, so repeated calls with the same inner numbers
    /// do not collide in the diff.
    /// </summary>
    private void renderWizardStepItem(RenderTreeBuilder builder, int sequence, string text, int step, string title)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<RadzenStepsItem>(0);
        builder.AddComponentParameter(1, "Text", text);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(stepBuilder =>
        {
            stepBuilder.OpenComponent<PayingOfficeWizardStep>(0);
            stepBuilder.AddComponentParameter(1, "Step", step);
            stepBuilder.AddComponentParameter(2, "Title", title);
            // When a step reports a data change, onStepDataChange re-renders the whole wizard.
            stepBuilder.AddComponentParameter(3, "OnStepDataChange", EventCallback.Factory.Create(this, new Func<Task>(onStepDataChange)));
            stepBuilder.AddComponentParameter(4, "Disabled", Disabled);
            stepBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Two accordions: areas that follow from the user's choices, then areas required for every
    /// office.
    /// </summary>
    private void renderSummaryStep(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"this-step-title\">Folgende Anforderungen ergeben sich aus der Auswahl</div>");
        renderAreaAccordion(builder, 1, selectedPropertiesWithAreas);
        builder.AddMarkupContent(2, "<div class=\"this-step-title\">Folgende Anforderungen betreffen jede Geschäftsstelle</div>");
        renderAreaAccordion(builder, 3, fixedProperties);
    }

    /// <summary>
    /// Each property becomes one accordion item titled with its area's description and holding that
    /// area's questions. The region lets this helper be called twice in one fragment.
    /// </summary>
    private void renderAreaAccordion(RenderTreeBuilder builder, int sequence, List<PayingOfficePropertyDTO> properties)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<RadzenAccordion>(0);
        builder.AddComponentParameter(1, "Multiple", true);
        builder.AddAttribute(2, "Items", (RenderFragment)(itemsBuilder =>
        {
            foreach (var property in properties)
            {
                itemsBuilder.OpenComponent<RadzenAccordionItem>(0);
                // The cast requires AreaQuestions to be an IList at runtime, otherwise it throws
                // InvalidCastException.
                itemsBuilder.AddComponentParameter(1, "ChildContent", areaQuestionList((IList<AreaQuestionDTO>)property.AreaQuestions));
                itemsBuilder.AddComponentParameter(2, "Text", property.Area.Description);
                itemsBuilder.CloseComponent();
            }
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// On first initialization Blazor waits for this task before running OnParametersSet, so
    /// currentUserDeptId is set before the department is assigned there.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var authstate = await auth.GetAuthenticationStateAsync();
        var cuser = authstate.User;
        currentUserDeptId = cuser.DepartmentId();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Runs on every parameter update from the parent, so each update puts the wizard's DisplayStep
    /// back to 0.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (PayingOfficeDTO is not null)
        {
            PayingOfficeDTO.DisplayStep = 0;

            // Id 0 counts as a new office. For example, with user department 7, a new DTO gets
            // DepartmentId 7, while an office with Id 12 keeps its own.
            if (currentUserDeptId is not null && PayingOfficeDTO.Id == 0)
            {
                PayingOfficeDTO.DepartmentId = currentUserDeptId;
            }

            // These are the requirements for every office: Fixed properties with no parents and
            // with an area, ordered by the area's sort. They are recomputed whenever parameters
            // are set.
            fixedProperties = [.. PayingOfficeDTO.Properties
                             .Where(x => x.Type == PayingOfficePropertyTypes.Fixed && x.Parents.Length==0 && x.AreaId.HasValue)
                             .OrderBy(x => x.Area.Sort)];
        }

        base.OnParametersSet();
    }

    /// <summary>
    /// Template that turns a list of area questions into an AreaQuestionList. The accordion items
    /// use it as their content.
    /// </summary>
    public RenderFragment<IList<AreaQuestionDTO>> areaQuestionList = (list) => builder =>
    {
        builder.OpenComponent<AreaQuestionList>(0);
        builder.AddComponentParameter(1, "ItemList", list);
        builder.CloseComponent();
    };

    /// <summary>
    /// Validates the "All" rule set first. On failure it checks tabs 0 to 3 in order, each time
    /// with DisplayStep set to that tab, and stops at the first one that fails. Example: Tab0
    /// passes and Tab1 fails, so the stepper shows index 1 and DisplayStep stays 1. If every tab
    /// passes alone although "All" failed, DisplayStep is restored and the stepper stays where it
    /// was.
    /// </summary>
    private async Task onSubmit()
    {
        if (validator.Validate(options => options.IncludeRuleSets("All")))
        {
            await OnValidSubmit.InvokeAsync();
        }
        else
        {
            var oldStep = PayingOfficeDTO.DisplayStep;

            PayingOfficeDTO.DisplayStep = 0;
            if (!validator.Validate(options => options.IncludeRuleSets("Tab0")))
            {
                steps.SelectedIndex = 0;
                return;
            }

            PayingOfficeDTO.DisplayStep = 1;
            if (!validator.Validate(options => options.IncludeRuleSets("Tab1")))
            {
                steps.SelectedIndex = 1;
                return;
            }

            PayingOfficeDTO.DisplayStep = 2;
            if (!validator.Validate(options => options.IncludeRuleSets("Tab2")))
            {
                steps.SelectedIndex = 2;
                return;
            }

            PayingOfficeDTO.DisplayStep = 3;
            if (!validator.Validate(options => options.IncludeRuleSets("Tab3")))
            {
                steps.SelectedIndex = 3;
                return;
            }

            PayingOfficeDTO.DisplayStep = oldStep;
        }
    }

    /// <summary>
    /// Moving to index n checks every earlier tab in order. For example, a move to 3 checks Tab0,
    /// Tab1 and Tab2. If Tab1 fails, the stepper returns to 1 and the method ends before
    /// DisplayStep becomes 3. Moving to 0, or any move while Disabled, checks nothing.
    /// </summary>
    private void onStepChange(int step)
    {
        if (!Disabled && step > 0)
        {
            PayingOfficeDTO.DisplayStep = 0;
            if (!validator.Validate(options => options.IncludeRuleSets("Tab0")))
            {
                steps.SelectedIndex = 0;
                return;
            }
        }

        if (!Disabled && step > 1)
        {
            PayingOfficeDTO.DisplayStep = 1;
            if (!validator.Validate(options => options.IncludeRuleSets("Tab1")))
            {
                steps.SelectedIndex = 1;
                return;
            }
        }

        if (!Disabled && step > 2)
        {
            PayingOfficeDTO.DisplayStep = 2;
            if (!validator.Validate(options => options.IncludeRuleSets("Tab2")))
            {
                steps.SelectedIndex = 2;
                return;
            }
        }

        if (!Disabled && step > 3)
        {
            PayingOfficeDTO.DisplayStep = 3;
            if (!validator.Validate(options => options.IncludeRuleSets("Tab3")))
            {
                steps.SelectedIndex = 3;
                return;
            }
        }

        // Runs even when Disabled, so a read-only wizard still fills its summary.
        if (step == 4)
        {
            // This keeps properties that are selected, Fixed or Subitem, that have an
            // area, and that the DTO reports as enabled. Root Fixed properties are left out,
            // because the second accordion already lists them as fixedProperties. DistinctBy keeps
            // only the first property per Area.No, so each area appears once.
            selectedPropertiesWithAreas =
            [
                .. PayingOfficeDTO.Properties
                    .Where(x => (x.Selected || x.Type == PayingOfficePropertyTypes.Fixed || x.Type == PayingOfficePropertyTypes.Subitem) && x.AreaId.HasValue && PayingOfficeDTO.IsEnabled(x) && !(x.Type == PayingOfficePropertyTypes.Fixed && x.Parents.Length == 0))
                    .DistinctBy(x => x.Area.No)
                    .OrderBy(x => x.Area.Sort),
            ];
        }

        // Reached only when every check passed or was skipped, so DisplayStep then matches the tab
        // now shown.
        PayingOfficeDTO.DisplayStep = step;
    }

    /// <summary>
    /// Only forces a re-render, so markup that depends on data edited inside the step components is
    /// redrawn.
    /// </summary>
    private async Task onStepDataChange()
    {
        StateHasChanged();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Returns false for any model that is not a PayingOfficeDTO. Otherwise it returns whether the
    /// "All" rule set passes.
    /// </summary>
    bool isModelValid(object model)
    {
        if (model is PayingOfficeDTO po)
        {
            var va = modelValidator.Validate(ValidationContext<PayingOfficeDTO>.CreateWithOptions(po, opts => opts.IncludeRuleSets("All")));

            return va.IsValid;
        }

        return false;
    }

    /// <summary>
    /// Forwards to the parent's OnCancel without checking or changing the DTO.
    /// </summary>
    public async Task onCancel()
    {
        await OnCancel.InvokeAsync();
    }

    /// <summary>
    /// Forwards to the parent's OnBack. The back button uses it whether or not the wizard is
    /// Disabled.
    /// </summary>
    public async Task onBack()
    {
        await OnBack.InvokeAsync();
    }
}
