/*
 * Lists an area's questions, one row per item with its Description after a dash. It does this by
 * passing ItemList and a per-item template to the generic GenericList component.
 */
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace JALREVIO.Client.Pages.PayingOffices
{
    [Authorize]
    public class AreaQuestionList : ComponentBase
    {
        [Parameter]
        public ICollection<AreaQuestionDTO> ItemList { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The template maps each item to its own fragment, and its sequence numbers belong to
            // the inner builder, so 3 to 8 never clash with the outer 0 to 2.
            RenderFragment<AreaQuestionDTO> itemTemplate = item => itemBuilder =>
            {
                itemBuilder.OpenElement(3, "div");
                itemBuilder.AddAttribute(4, "class", "row");
                itemBuilder.OpenElement(5, "div");
                itemBuilder.AddAttribute(6, "class", "col");
                itemBuilder.AddMarkupContent(7, " - ");
                // The description goes in through AddContent, so it is HTML-encoded.
                itemBuilder.AddContent(8, item.Description);
                itemBuilder.CloseElement();
                itemBuilder.CloseElement();
            };

            builder.OpenComponent<GenericList<AreaQuestionDTO>>(0);
            builder.AddComponentParameter(1, "List", ItemList);
            builder.AddComponentParameter(2, "ElementTemplate", itemTemplate);
            builder.CloseComponent();
        }
    }
}
