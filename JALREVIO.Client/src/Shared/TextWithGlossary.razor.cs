/*
 * Renders text with glossary words marked. Each glossary entry, in list order, tags the first
 * occurrence of its word in the segments not yet tagged, and everything else stays plain text.
 * OnParametersSet rebuilds the segment list from Text and Glossary. BuildRenderTree then walks
 * that list, wrapping described segments in a tooltip link and writing the rest as plain content.
 */
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Shared
{
    [Authorize]
    public class TextWithGlossary : ComponentBase
    {
        [Parameter] public string Text { get; set; } = "";
        [Parameter] public List<GlossaryEntry> Glossary { get; set; } = new();
        [Parameter] public string Class { get; set; } = "";

        /// <summary>
        /// Ordered segments: desc is null for plain text and non-null for a tagged glossary word.
        /// </summary>
        private List<(string text, string? desc)> parts = new();

        protected override void OnParametersSet()
        {
            // Erzeuge Segmente
            parts.Clear();
            parts.Add((Text, null));

            foreach (var entry in Glossary)
            {
                // Already-tagged segments are skipped, so a later word inside an earlier
                // tagged word leaves it intact.
                for (var i = 0; i < parts.Count; i++)
                {
                    var (text, desc) = parts[i];
                    if (desc != null) continue;
                    // Matching is case-sensitive, so the word "Plan" does not tag "plan".
                    if (!text.Contains(entry.Word)) continue;

                    // Splits the segment around its first match. For example, "a Plan b" with the
                    // word "Plan" becomes "a ", the tagged "Plan", and " b"; an empty piece before
                    // or after the match is left out.
                    var idx = text.IndexOf(entry.Word);
                    var before = text.Substring(0, idx);
                    var after = text.Substring(idx + entry.Word.Length);

                    var replacement = new List<(string, string?)>();
                    if (idx > 0)
                        replacement.Add((before, null));

                    // A null description becomes empty. The segment still counts as tagged, so
                    // later entries cannot split it, but it renders as plain text without a
                    // tooltip.
                    replacement.Add((entry.Word, entry.Description ?? ""));

                    if (idx + entry.Word.Length < text.Length)
                        replacement.Add((after, null));

                    parts.RemoveAt(i);
                    parts.InsertRange(i, replacement);
                    // Only one occurrence is tagged per entry; break moves straight on to the next
                    // glossary entry.
                    break;
                }
            }
            base.OnParametersSet();
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", Class);
            __builder.AddAttribute(2, "style", "white-space: pre-wrap");
            // Every iteration reuses sequence numbers 3 to 11, which is how Blazor expects content
            // repeated inside a loop.
            foreach (var part in parts)
            {
                if (!string.IsNullOrEmpty(part.desc))
                {
                    __builder.OpenComponent<JalrevioTooltip>(3);
                    __builder.AddComponentParameter(4, "Text", part.desc);
                    __builder.AddAttribute(5, "ChildContent", (RenderFragment)(__builder2 => {
                    __builder2.OpenElement(6, "a");
                    __builder2.AddAttribute(7, "href", "#");
                    __builder2.AddAttribute(8, "class", "jalrevio-glossary");
                    // Stops the "#" link from navigating or scrolling when clicked, so the link
                    // only acts as the tooltip's anchor.
                    __builder2.AddEventPreventDefaultAttribute(9, "onclick", true);
                    __builder2.AddContent(10, part.text);
                    __builder2.CloseElement();
                }));
                    __builder.CloseComponent();
                }
                else
                {
                    __builder.AddContent(11, part.text);
                }
            }
            __builder.CloseElement();
        }
    }
}
