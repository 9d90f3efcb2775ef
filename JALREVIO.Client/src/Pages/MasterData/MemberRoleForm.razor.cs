/*
 * Renders the shared edit form for a MemberRole, used by both the create and the edit page: an
 * EditForm over the given role with a title bar, submit and cancel buttons, and one tab whose text
 * box is bound to Description. Validation uses the FluentValidation rule set "All" in two places.
 * SubmitCancelButton receives isModelValid, which runs a fresh MemberRoleValidator on the model.
 * onSubmit runs the rendered FluentValidationValidator component and raises OnValidSubmit only
 * when it passes. Cancel and back simply forward to the owner's callbacks. The EditForm instance
 * is exposed as Form, so the owning page can mark it unmodified after saving.
 */
using BlazorPro.Spinkit;
using FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using System.Linq.Expressions;
using System.Security.Claims;

namespace JALREVIO.Client.Pages.MasterData;

[Microsoft.AspNetCore.Authorization.Authorize]
public class MemberRoleForm : ComponentBase, IFormComponent
{
    /// <summary>
    /// This field is filled by the reference capture inside the SpinLoader's content template, so
    /// it stays null until that content has rendered.
    /// </summary>
    private Blazored.FluentValidation.FluentValidationValidator validator = null!;
    /// <summary>
    /// It defaults to true when no cascading value is supplied, and it feeds the spinner together
    /// with IsDialog.
    /// </summary>
    [CascadingParameter(Name = "IsLoading")] protected bool IsLoading { get; set; } = true;
    [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; } = null!;
    [Parameter] public string? Title { get; set; }
    /// <summary>
    /// When true, the back button is hidden and the spinner is never shown.
    /// </summary>
    [Parameter] public bool IsDialog { get; set; }
    [Parameter] public MemberRole MemberRole { get; set; } = null!;
    [Parameter] public EventCallback OnValidSubmit { get; set; }
    [Parameter] public EventCallback OnCancel { get; set; }
    [Parameter] public EventCallback OnBack { get; set; }

    [Inject] private AuthenticationStateProvider auth { get; set; } = null!;

    /// <summary>
    /// Assigned by the reference capture on the EditForm; the owning pages read Form.EditContext
    /// after a successful save.
    /// </summary>
    public EditForm Form { get; set; } = null!;

    private async Task onSubmit()
    {
        // The "All" rule set has to match a rule set defined in the validator; only a passing
        // result raises OnValidSubmit.
        if (validator.Validate(opts => opts.IncludeRuleSets("All")))
        {
            await OnValidSubmit.InvokeAsync();
        }
    }

    /// <summary>
    /// Runs a new MemberRoleValidator on the model without touching the edit context, so it yields
    /// a yes or no and shows no messages; any model that is not a MemberRole counts as invalid.
    /// </summary>
    private bool isModelValid(object model)
    {
        if (model is MemberRole dto)
        {
            var validator = new MemberRoleValidator();
            return validator.Validate(ValidationContext<MemberRole>.CreateWithOptions(dto, opts => opts.IncludeRuleSets("All"))).IsValid;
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

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "Model", MemberRole);
        builder.AddAttribute(2, "class", "container d-sm-flex flex-column");
        // The EditContext argument is not used, because the fields read MemberRole directly.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            form.OpenElement(4, "div");
            form.AddAttribute(5, "class", "row jalrevio-title");
            form.OpenElement(6, "div");
            form.AddAttribute(7, "class", "d-sm-flex");
            // In dialog use there is no page to go back to, so the back button is left out.
            if (!IsDialog)
            {
                form.OpenComponent<RadzenButton>(8);
                form.AddAttribute(9, "Icon", "arrow_back");
                form.AddAttribute(10, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onBack));
                form.CloseComponent();
            }
            form.OpenElement(11, "h3");
            form.AddAttribute(12, "class", "mb-0 ms-2");
            form.AddContent(13, Title);
            form.CloseElement();
            form.CloseElement();

            form.OpenComponent<SubmitCancelButton>(14);
            form.AddAttribute(15, "Style", "margin-left: 10px");
            // The cast gives the method group a concrete delegate type so it can be passed as a
            // component attribute.
            form.AddAttribute(16, "IsModelValid", (Func<object, bool>)isModelValid);
            form.AddAttribute(17, "OnSubmit", EventCallback.Factory.Create(this, onSubmit));
            form.AddAttribute(18, "OnCancel", EventCallback.Factory.Create(this, onCancel));
            form.CloseComponent();
            form.CloseElement();

            form.OpenElement(19, "div");
            form.AddAttribute(20, "class", "row jalrevio-content");
            form.OpenComponent<SpinLoader>(21);
            form.AddAttribute(22, "Center", true);
            // For example, with IsLoading true and IsDialog true the spinner stays off and the
            // content shows at once.
            form.AddAttribute(23, "IsLoading", IsLoading && !IsDialog);
            form.AddAttribute(24, "ContentTemplate", (RenderFragment)(content =>
            {
                content.OpenComponent<Blazored.FluentValidation.FluentValidationValidator>(25);
                // Turns off assembly scanning, so the component does not search the assembly for a
                // validator type.
                content.AddAttribute(26, "DisableAssemblyScanning", true);
                content.AddComponentReferenceCapture(27, value => validator = (Blazored.FluentValidation.FluentValidationValidator)value);
                content.CloseComponent();

                content.OpenComponent<RadzenTabs>(28);
                content.AddAttribute(29, "Style", "height: 95%; width: 100%;");
                content.AddAttribute(30, "Tabs", (RenderFragment)(tabs =>
                {
                    tabs.OpenComponent<RadzenTabsItem>(31);
                    tabs.AddAttribute(32, "Text", "Allgemein");
                    tabs.AddAttribute(33, "ChildContent", (RenderFragment)(tab =>
                    {
                        tab.OpenElement(34, "div");
                        tab.AddAttribute(35, "class", "row");
                        tab.OpenElement(36, "div");
                        tab.AddAttribute(37, "class", "col-sm-6");
                        tab.OpenElement(38, "label");
                        tab.AddContent(39, "Funktion im Arbeitsschutz");

                        tab.OpenComponent<RadzenTextBox>(40);
                        tab.AddAttribute(41, "Style", "width: 100%");
                        tab.AddAttribute(42, "Value", MemberRole.Description);
                        // Edits are written straight into the parent page's MemberRole, so the
                        // page saves them without any copying.
                        tab.AddAttribute(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => MemberRole.Description = value));
                        // The expression tells the edit context which field this is, which lets
                        // the ValidationMessage below, built on the same expression, show
                        // Description's errors.
                        tab.AddAttribute(44, "ValueExpression", (Expression<Func<string>>)(() => MemberRole.Description));
                        tab.CloseComponent();

                        tab.OpenComponent<ValidationMessage<string>>(45);
                        tab.AddAttribute(46, "For", (Expression<Func<string>>)(() => MemberRole.Description));
                        tab.CloseComponent();

                        tab.CloseElement();
                        tab.CloseElement();
                        tab.CloseElement();
                    }));
                    tabs.CloseComponent();
                }));
                content.CloseComponent();
            }));
            form.CloseComponent();
            form.CloseElement();
        }));
        // The capture sits on the outer EditForm, so Form refers to the component that owns the
        // edit context.
        builder.AddComponentReferenceCapture(47, value => Form = (EditForm)value);
        builder.CloseComponent();
    }
}
