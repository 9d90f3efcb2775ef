/*
 * Wraps its child content in a span that shows a Radzen tooltip with Text to the right while the
 * mouse is over it. The span's reference is captured during rendering, and the tooltip is anchored
 * to it. isOpen records whether this instance opened a tooltip, so leaving the span or disposing
 * the component closes the tooltip only in that case.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;

namespace JALREVIO.Client.Shared;

[Authorize]
public class JalrevioTooltip : ComponentBase, IDisposable
{
    [Parameter]
    public string? Text { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Inject]
    private TooltipService tooltipService { get; set; } = default!;

    private ElementReference element;
    private bool isOpen;

    private void open()
    {
        // Empty Text opens nothing and leaves isOpen false, so the matching mouse leave skips the
        // service call.
        if (string.IsNullOrEmpty(Text)) return;
        tooltipService.Open(element, Text, new TooltipOptions
        {
            Position = TooltipPosition.Right,
            Duration = null,
            CssClass = "jalrevio-tooltip"
        });
        isOpen = true;
    }

    private void close()
    {
        if (!isOpen) return;
        tooltipService.Close();
        isOpen = false;
    }

    /// <summary>
    /// Closes a tooltip that is still open when the component is removed while hovered.
    /// </summary>
    public void Dispose() => close();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "onmouseenter", EventCallback.Factory.Create<MouseEventArgs>(this, open));
        builder.AddAttribute(2, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, close));
        builder.AddElementReferenceCapture(3, reference => element = reference);
        builder.AddContent(4, ChildContent);
        builder.CloseElement();
    }
}
