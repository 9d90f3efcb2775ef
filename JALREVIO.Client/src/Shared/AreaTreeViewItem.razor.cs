/*
 * Renders Text in a div whose class is data-disabled or data-enabled depending on Disabled. It has
 * no input and raises no events.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace JALREVIO.Client.Shared;

[Authorize]
public class AreaTreeViewItem : ComponentBase
{
    [Parameter] public string Text { get; set; }
    [Parameter] public bool Disabled { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", Disabled ? "data-disabled" : "data-enabled");
        builder.AddContent(2, Text);
        builder.CloseElement();
    }
}
