/*
 * Renders a collection through templates. A null List shows a loading message, and an empty one
 * shows a no-data message; both can be replaced by parameters. Otherwise each item goes through
 * ElementTemplate, or, if that is absent, WholeListTemplate is shown once and is given none of the
 * items.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace JALREVIO.Client.Shared;

[Authorize]
public class GenericList<TItem> : ComponentBase
{
    [Parameter]
    public RenderFragment<TItem>? ElementTemplate { get; set; }

    [Parameter]
    public RenderFragment? WholeListTemplate { get; set; }

    [Parameter]
    public ICollection<TItem>? List { get; set; }

    [Parameter]
    public RenderFragment NullTemplate { get; set; } = (builder) =>
    {
        builder.AddMarkupContent(4, "<div>Lade Daten ...</div>");
    };

    [Parameter]
    public RenderFragment EmptyTemplate { get; set; } = (builder) =>
    {
        builder.AddMarkupContent(5, "<div>Keine Daten vorhanden!</div>");
    };

    protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (List == null)
        {
            __builder.AddContent(0, NullTemplate);
            return;
        }

        if (List.Count == 0)
        {
            __builder.AddContent(1, EmptyTemplate);
            return;
        }

        if (ElementTemplate != null)
        {
            foreach (var item in List)
            {
                // Every item uses the same sequence number, as Blazor expects for output produced
                // inside a loop.
                __builder.AddContent(2, ElementTemplate(item));
            }
        }
        else
        {
            __builder.AddContent(3, WholeListTemplate);
        }

    }
}
