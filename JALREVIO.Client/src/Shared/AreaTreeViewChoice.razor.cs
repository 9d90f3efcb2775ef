/*
 * Renders a radio button list with exactly one item and reports the selection to the parent.
 * Choice is two-way bound to the list, and selecting the item yields Value. Disabled only switches
 * the item's CSS class between data-disabled and data-enabled.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen.Blazor;
using System.Linq.Expressions;

namespace JALREVIO.Client.Shared;

[Authorize]
public class AreaTreeViewChoice : ComponentBase
{
    [Parameter] public int Choice { get; set; }
    [Parameter] public string Text { get; set; }
    [Parameter] public int Value { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public EventCallback<int> ChoiceChanged { get; set; }
    
    
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? AddAttributes { get; set; }
    
    private async Task choiceChanged(int? val)
    {
        // A null value is reported to the parent as 0.
        await ChoiceChanged.InvokeAsync(val ?? 0);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenRadioButtonList<int>>(0);
        builder.AddComponentParameter(1, "Change", EventCallback.Factory.Create<int>(this, arg => choiceChanged(arg)));
        builder.AddComponentParameter(2, "Value", Choice);
        // Writing the click back into Choice lets the radio button show the new selection at once.
        // The Change callback then notifies the parent through ChoiceChanged.
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Choice = value));
        builder.AddComponentParameter(4, "ValueExpression", (Expression<Func<int>>)(() => Choice));
        builder.AddAttribute(5, "Items", (RenderFragment)RenderItem);
        builder.CloseComponent();
    }

    private void RenderItem(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenRadioButtonListItem<int>>(6);
        builder.AddComponentParameter(7, "Text", Text);
        builder.AddComponentParameter(8, "Value", Value);
        // Only the class changes with Disabled, so the item stays selectable and any locking comes
        // from the stylesheet.
        builder.AddComponentParameter(9, "class", Disabled ? "data-disabled" : "data-enabled");
        builder.CloseComponent();
    }
}
