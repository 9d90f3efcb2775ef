/*
 * Renders an edit form for one Subdivision, whose only editable field is Description, and reports
 * the outcome to the parent through the OnValidSubmit, OnCancel and OnBack callbacks.
 * BuildRenderTree wraps everything in an EditForm bound to the Subdivision parameter. The nested
 * builders add a title bar, a spinner-wrapped content area, a FluentValidationValidator and a
 * single tab holding the text box. Submitting validates through the captured validator reference,
 * while SubmitCancelButton checks validity separately through isModelValid. The form itself never
 * saves anything; the parent decides what a valid submit means.
 */
using System.Linq.Expressions;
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

namespace JALREVIO.Client.Pages.MasterData;

/// <summary>
/// Form for subdivision master data with validation and creation/editing logic.
/// </summary>
[Authorize]
public class SubdivisionForm : ComponentBase, IFormComponent
{
    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox MessageBox { get; set; }

    [CascadingParameter(Name = "IsLoading")]
    protected bool IsLoading { get; set; } = true;

    [Inject]
    private AuthenticationStateProvider auth { get; set; }

    [Parameter]
    public string Title { get; set; }
    [Parameter]
    public bool IsDialog { get; set; }
    [Parameter]
    public Subdivision Subdivision { get; set; }
    [Parameter]
    public EventCallback OnValidSubmit { get; set; }
    [Parameter]
    public EventCallback OnCancel { get; set; }
    [Parameter]
    public EventCallback OnBack { get; set; }

    /// <summary>
    /// Filled by the reference capture in BuildRenderTree after the EditForm has rendered, so it is
    /// null before the first render.
    /// </summary>
    public EditForm Form { get; set; }
    /// <summary>
    /// Assigned only by the reference capture in buildLoaderContent, so it stays null until the
    /// spinner's content template has actually rendered.
    /// </summary>
    private FluentValidationValidator validator;

    /// <summary>
    /// Validates all rules and invokes OnValidSubmit when valid.
    /// </summary>
    private async Task onSubmit()
    {
        // Runs the rules in the rule set named "All" through the form's validator, which also
        // shows the resulting messages in the UI; OnValidSubmit fires only when that returns true.
        if (validator.Validate(options => options.IncludeRuleSets("All")))
        {
            await OnValidSubmit.InvokeAsync();
        }
    }

    /// <summary>
    /// Returns true if the provided object is a valid Subdivision.
    /// </summary>
    private bool isModelValid(object model)
    {
        // Uses a fresh SubdivisionValidator with the same "All" rule set rather than the captured
        // validator, so it reports validity without producing messages on the form; any model that
        // is not a Subdivision counts as invalid.
        if (model is Subdivision subdivision)
            return new SubdivisionValidator().Validate(ValidationContext<Subdivision>.CreateWithOptions(subdivision, opts => opts.IncludeRuleSets("All"))).IsValid;
        return false;
    }

    /// <summary>
    /// Cancels the edit operation and invokes OnCancel.
    /// </summary>
    public async Task onCancel()
    {
        await OnCancel.InvokeAsync();
    }

    /// <summary>
    /// Invokes OnBack. Called by the back button in the title bar.
    /// </summary>
    public async Task onBack()
    {
        await OnBack.InvokeAsync();
    }

    /// <summary>
    /// Sequence numbers are fixed per call site so the renderer can diff consistently; they must
    /// stay unique and unchanged across renders when the markup is edited.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Model", Subdivision);
        builder.AddComponentParameter(2, "class", "container d-sm-flex flex-column");
        // The EditContext passed by the EditForm is ignored; the content reads Subdivision
        // directly.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => content => buildFormContent(content)));
        builder.AddComponentReferenceCapture(51, value => Form = (EditForm)value);
        builder.CloseComponent();
    }

    private void buildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "row jalrevio-title");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "d-sm-flex");
        // Outside a dialog a back arrow calling onBack appears before the title; in a dialog only
        // the title is shown.
        if (!IsDialog)
        {
            builder.OpenComponent<RadzenButton>(8);
            builder.AddComponentParameter(9, "Icon", "arrow_back");
            builder.AddComponentParameter(10, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onBack));
            builder.CloseComponent();
        }
        builder.OpenElement(11, "h3");
        builder.AddAttribute(12, "class", "mb-0 ms-2");
        builder.AddContent(13, Title);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenComponent<SubmitCancelButton>(15);
        builder.AddComponentParameter(16, "Style", "margin-left: 10px");
        // Lets the submit/cancel button ask about validity through isModelValid before it raises
        // OnSubmit.
        builder.AddComponentParameter(17, "IsModelValid", new Func<object, bool>(isModelValid));
        builder.AddComponentParameter(18, "OnSubmit", EventCallback.Factory.Create(this, onSubmit));
        builder.AddComponentParameter(19, "OnCancel", EventCallback.Factory.Create(this, onCancel));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "row jalrevio-content");
        builder.OpenComponent<SpinLoader>(23);
        builder.AddComponentParameter(24, "Center", true);
        // The spinner is used only outside a dialog, so in dialog mode the form content is always
        // rendered whatever IsLoading holds.
        builder.AddComponentParameter(25, "IsLoading", IsLoading && !IsDialog);
        builder.AddAttribute(26, "ContentTemplate", (RenderFragment)buildLoaderContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void buildLoaderContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FluentValidationValidator>(27);
        // With assembly scanning disabled, the Blazored validator does not search assemblies for a
        // Subdivision validator.
        builder.AddComponentParameter(28, "DisableAssemblyScanning", true);
        builder.AddComponentReferenceCapture(29, value => validator = (FluentValidationValidator)value);
        builder.CloseComponent();
        builder.OpenComponent<RadzenTabs>(31);
        builder.AddComponentParameter(32, "Style", "height: 95%; width: 100%;");
        builder.AddAttribute(33, "Tabs", (RenderFragment)buildTabs);
        builder.CloseComponent();
    }

    private void buildTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenTabsItem>(34);
        builder.AddComponentParameter(35, "Text", "Allgemein");
        builder.AddAttribute(36, "ChildContent", (RenderFragment)buildGeneralTab);
        builder.CloseComponent();
    }

    private void buildGeneralTab(RenderTreeBuilder builder)
    {
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "row");
        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "col-sm-6");
        builder.OpenElement(41, "label");
        builder.AddMarkupContent(42, " Bezeichnung ");
        builder.OpenComponent<RadzenTextBox>(43);
        builder.AddComponentParameter(44, "Style", "width: 100%");
        // Value, ValueChanged and ValueExpression together form a two-way binding: edits are
        // written straight into the Subdivision instance supplied by the parent, and the
        // expression tells the EditForm which field is being edited.
        builder.AddComponentParameter(45, "Value", Subdivision.Description);
        builder.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Subdivision.Description = value; }));
        builder.AddComponentParameter(47, "ValueExpression", (Expression<Func<string>>)(() => Subdivision.Description));
        builder.CloseComponent();
        builder.AddMarkupContent(48, " ");
        builder.OpenComponent<ValidationMessage<string>>(49);
        // Uses the same Description expression as the text box so that validation messages for
        // that field appear here.
        builder.AddComponentParameter(50, "For", (Expression<Func<string>>)(() => Subdivision.Description));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
