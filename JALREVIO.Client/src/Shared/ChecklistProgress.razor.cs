/*
 * Renders a progress bar filled to Nom as a percentage of Denom, with the raw "Nom / Denom" ratio
 * shown over it as text. OnParametersSet works out the percentage again before each render, and
 * BuildRenderTree uses that one value for both the bar's inline width and its aria-valuenow.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace JALREVIO.Client.Shared
{
    [Authorize]
    public class ChecklistProgress : ComponentBase
    {
        [Parameter]
        public int Nom { get; set; }
        [Parameter]
        public int Denom { get; set; }

        /// <summary>
        /// Percentage derived from the parameters and never clamped, so a Nom larger than Denom, or
        /// a negative Nom, gives a width outside 0 to 100.
        /// </summary>
        int progress;
        protected override void OnParametersSet()
        {
            // Dividing by a zero Denom would give infinity or NaN, so an empty checklist shows an
            // empty bar instead.
            if (Denom != 0)
            {
                // The division is done in double so nothing is truncated before rounding: Nom 1
                // and Denom 3 give 33.33, which rounds to 33. Math.Round rounds halves to the even
                // neighbour, so 1 of 8 (12.5) becomes 12.
                progress = (int)Math.Round((double)Nom * 100 / Denom);
            }
            else
            {
                progress = 0;
            }
        }

        private string widthInPct(int w) => $"{w}%";

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "progress");
            __builder.AddAttribute(2, "b-cxmtcax98a");
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "progress-bar");
            __builder.AddAttribute(5, "role", "progressbar");
            __builder.AddAttribute(6, "style", "width: " + widthInPct(progress));
            __builder.AddAttribute(7, "aria-valuenow", progress);
            __builder.AddAttribute(8, "aria-valuemin", "0");
            __builder.AddAttribute(9, "aria-valuemax", "100");
            __builder.AddAttribute(10, "b-cxmtcax98a");
            __builder.CloseElement();
            __builder.AddMarkupContent(11, "\r\n    ");
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "overlay-text");
            __builder.AddAttribute(14, "b-cxmtcax98a");
            __builder.AddContent(15, Nom);
            __builder.AddContent(16, " / ");
            __builder.AddContent(17, Denom);
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
