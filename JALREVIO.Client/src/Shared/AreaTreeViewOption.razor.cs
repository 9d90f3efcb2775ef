/*
 * Renders a checkbox, a non-breaking space and a text label. The checkbox is two-way bound to
 * Option, and each toggle is forwarded to the parent through OptionChanged. Disabled only sets the
 * label's class to data-disabled or data-enabled, so the checkbox itself stays clickable.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen.Blazor;
using System.Linq.Expressions;

namespace JALREVIO.Client.Shared;

[Authorize]
public class AreaTreeViewOption : ComponentBase
{
    [Parameter] public bool Option { get; set; }
    [Parameter] public string Text { get; set; }
    [Parameter] public EventCallback<bool> OptionChanged { get; set; }
    [Parameter] public bool Disabled { get; set; }

    private async Task optionChanged(bool val)
    {
        await OptionChanged.InvokeAsync(val);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenCheckBox<bool>>(0);
        builder.AddComponentParameter(1, "Change", EventCallback.Factory.Create<bool>(this, args => optionChanged(args)));
        builder.AddComponentParameter(2, "Value", Option);
        // Updating Option locally keeps the checkbox showing the toggled state before the parent
        // re-renders. Change then raises OptionChanged with the same value.
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Option = value));
        builder.AddComponentParameter(4, "ValueExpression", (Expression<Func<bool>>)(() => Option));
        builder.CloseComponent();
        builder.AddMarkupContent(5, "&nbsp;\r\n");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", Disabled ? "data-disabled" : "data-enabled");
        builder.AddContent(8, Text);
        builder.CloseElement();
    }
}
