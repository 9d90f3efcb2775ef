/*
 * Renders one step of the paying office wizard from a cascaded PayingOfficeDTO. It keeps the
 * properties whose Tab equals Step and that the office reports as enabled, sorts them by Sort, and
 * draws one row per property. Depending on the property type, a row holds a check icon, an empty
 * placeholder, or a switch, followed by the description with its glossary and, for remark type
 * Always, a remark box. Switches and remarks write straight into the office's own property
 * objects. Every switch change or remark change raises OnStepDataChange, and turning on a choice
 * clears the other selected members of its ChoiceGroup across the whole office.
 */
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen;
using Radzen.Blazor;
using System.Linq.Expressions;

namespace JALREVIO.Client.Pages.PayingOffices;

[Microsoft.AspNetCore.Authorization.Authorize]
public class PayingOfficeWizardStep : ComponentBase
{
    [Parameter] public int Step { get; set; }
    [Parameter] public string? Title { get; set; }

    [Parameter] public EventCallback OnStepDataChange { get; set; }
    [Parameter] public bool Disabled { get; set; }
    /// <summary>
    /// This value is received by the cascade name "PayingOffice", so the parent has to cascade it
    /// under exactly that name.
    /// </summary>
    [CascadingParameter(Name = "PayingOffice")] public PayingOfficeDTO? PayingOffice { get; set; }

    /// <summary>
    /// The list holds references to the office's own property objects, not copies, so toggling a
    /// row changes the cascaded DTO.
    /// </summary>
    private List<PayingOfficePropertyDTO> stepProperties = new();

    protected override void OnParametersSet()
    {
        // When PayingOffice is null, stepProperties keeps its previous contents.
        if (PayingOffice != null)
        {
            // For example, with Step 2 and properties on tab 2 with Sort 3 and 1, the rows come
            // out as 1 then 3; a property on tab 2 that IsEnabled rejects is dropped.
            stepProperties = PayingOffice.Properties
                .Where(x => x.Tab == Step && PayingOffice.IsEnabled(x))
                .OrderBy(x => x.Sort)
                .ToList();
        }
    }

    private void onSwitch(bool? value, PayingOfficePropertyDTO prop)
    {
        // Only switching a Choice property on with a non-empty group triggers deselection;
        // switching it off leaves the other members as they are.
        if (value == true && prop.Type == PayingOfficePropertyTypes.Choice && !String.IsNullOrEmpty(prop.ChoiceGroup))
        {
            // This searches all of the office's properties, not just this step's, so a selected
            // member of the same group on another tab is cleared too; the property itself is
            // skipped by its No.
            foreach (var p in PayingOffice!.Properties.Where(x => x.ChoiceGroup == prop.ChoiceGroup && x.No != prop.No && x.Selected))
            {
                p.Selected = false;
            }
        }

        // The callback is started without awaiting, so onSwitch returns before the parent's
        // handler completes.
        OnStepDataChange.InvokeAsync();
    }

    private void onRemarkChange()
    {
        OnStepDataChange.InvokeAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-sm-12 this-validation");
        // Errors attached to the whole Properties list appear here, above the rows.
        builder.OpenComponent<ValidationMessage<List<PayingOfficePropertyDTO>>>(4);
        builder.AddAttribute(5, "For", (Expression<Func<List<PayingOfficePropertyDTO>>>)(() => PayingOffice!.Properties));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // When nothing applies to this step, a note is shown instead of rows.
        if (stepProperties.Count == 0)
        {
            builder.AddMarkupContent(6, "<div class=\"row\"><div class=\"col-sm-auto\">Keine Auswahl nötig.</div></div>");
            return;
        }

        foreach (var prop in stepProperties)
        {
            // The same sequence numbers repeat on each loop pass and no key is set, so rows are
            // matched to the previous render by position.
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row");

            // Any positive Indent adds a single spacer column; Indent 2 looks the same as Indent
            // 1.
            if (prop.Indent > 0)
            {
                builder.AddMarkupContent(9, "<div class=\"col-sm-auto ms-2 d-flex\"><div class=\"this-empty\"></div></div>");
            }

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-sm-auto ms-2 d-flex");
            // Fixed and Subitem get a check mark, Text and Headline a blank cell, and every other
            // type gets a switch.
            if (prop.Type == PayingOfficePropertyTypes.Fixed || prop.Type == PayingOfficePropertyTypes.Subitem)
            {
                builder.OpenComponent<RadzenIcon>(12);
                builder.AddAttribute(13, "Icon", "done");
                builder.CloseComponent();
            }
            else if (prop.Type == PayingOfficePropertyTypes.Text || prop.Type == PayingOfficePropertyTypes.Headline)
            {
                builder.AddMarkupContent(14, "<div class=\"this-empty\"></div>");
            }
            else
            {
                builder.OpenComponent<RadzenSwitch>(15);
                builder.AddAttribute(16, "Disabled", Disabled);
                builder.AddAttribute(17, "Change", EventCallback.Factory.Create<bool>(this, args => onSwitch(args, prop)));
                builder.AddAttribute(18, "Value", prop.Selected);
                builder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => prop.Selected = value));
                builder.AddAttribute(20, "ValueExpression", (Expression<Func<bool>>)(() => prop.Selected));
                builder.CloseComponent();

                builder.OpenComponent<ValidationMessage<bool>>(21);
                builder.AddAttribute(22, "For", (Expression<Func<bool>>)(() => prop.Selected));
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.OpenElement(23, "div");
            // Subitem rows get an extra indent class on the description column.
            builder.AddAttribute(24, "class", "col " + (prop.Type == PayingOfficePropertyTypes.Subitem ? "this-subitem-indent" : ""));

            builder.OpenComponent<TextWithGlossary>(25);
            builder.AddAttribute(26, "Text", prop.Description);
            builder.AddAttribute(27, "Glossary", prop.Glossary);
            // Text and Headline rows get their own style classes; all other types get none.
            builder.AddAttribute(28, "Class", prop.Type == PayingOfficePropertyTypes.Text ? "this-text" : prop.Type == PayingOfficePropertyTypes.Headline ? "this-headline" : "");
            builder.CloseComponent();

            // The remark box only appears for remarks of type Always, and is made read-only rather than
            // disabled when the step is locked.
            if (prop.RemarkType == PayingOfficePropertyRemarkTypes.Always)
            {
                builder.OpenComponent<ValidationMessage<string>>(29);
                builder.AddAttribute(30, "For", (Expression<Func<string>>)(() => prop.Remark));
                builder.CloseComponent();

                builder.OpenComponent<RadzenTextArea>(31);
                builder.AddAttribute(32, "Rows", 3);
                builder.AddAttribute(33, "Style", "width: 100%");
                builder.AddAttribute(34, "Placeholder", prop.RemarkHint);
                // Change only notifies the parent, while ValueChanged below is what stores the
                // text in prop.Remark.
                builder.AddAttribute(35, "Change", EventCallback.Factory.Create<string>(this, onRemarkChange));
                builder.AddAttribute(36, "ReadOnly", Disabled);
                builder.AddAttribute(37, "Value", prop.Remark);
                builder.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => prop.Remark = value));
                builder.AddAttribute(39, "ValueExpression", (Expression<Func<string>>)(() => prop.Remark));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
