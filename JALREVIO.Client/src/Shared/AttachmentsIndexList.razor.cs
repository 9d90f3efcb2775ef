/*
 * Shows attachments read-only. GenericList turns each FileEntry into a row with view and download
 * buttons, the decoded filename and the description. Clicks only raise OnViewAttachment or
 * OnDownloadAttachment, so the parent decides how a file is shown or fetched. When there is
 * nothing to list, GenericList gets a German "no attachments" placeholder.
 */
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using System.Net;

namespace JALREVIO.Client.Shared;

[Authorize]
public class AttachmentsIndexList : ComponentBase
{
    
    [Parameter] public ICollection<FileEntry> Attachments { get; set; }

    [Parameter] public EventCallback<FileEntry> OnViewAttachment { get; set; }
    
    [Parameter] public EventCallback<FileEntry> OnDownloadAttachment { get; set; }

    private async Task onViewAttachment(FileEntry item)
    {
        await OnViewAttachment.InvokeAsync(item);
    }

    private async Task onDownloadAttachment(FileEntry item)
    {
        await OnDownloadAttachment.InvokeAsync(item);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GenericList<FileEntry>>(0);
        builder.AddComponentParameter(1, "List", Attachments);
        builder.AddComponentParameter(2, "ElementTemplate", (RenderFragment<FileEntry>)(item => row => RenderAttachment(row, item)));
        // Sequence 33 is used here because a row already spans 3 to 32 and 34.
        builder.AddComponentParameter(33, "EmptyTemplate", (RenderFragment)RenderEmpty);
        builder.CloseComponent();
    }

    private void RenderAttachment(RenderTreeBuilder builder, FileEntry item)
    {
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "row d-flex align-items-baseline");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "col-sm-2");
        // The view button is disabled unless IsImage() is true, so only images can be opened.
        // Download is always enabled. Each RenderTooltipButton call consumes sequence through
        // sequence+8: the first button uses 7–15, the markup uses 16, and the second button uses
        // 17–25.
        RenderTooltipButton(builder, 7, "Anzeigen", "north_east", !item.IsImage(), ButtonStyle.Info, () => onViewAttachment(item));
        builder.AddMarkupContent(16, "\r\n                ");
        RenderTooltipButton(builder, 17, "Download", "download", false, ButtonStyle.Info, () => onDownloadAttachment(item));
        builder.CloseElement();

        builder.AddMarkupContent(26, "\r\n            ");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "col-sm-3");
        // DisplayFilename is HTML-decoded first because AddContent encodes text again. A stored
        // "&amp;" therefore appears as "&" rather than literally.
        builder.AddContent(29, WebUtility.HtmlDecode(item.DisplayFilename));
        builder.CloseElement();

        builder.AddMarkupContent(30, "\r\n            ");
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "col-sm-7");
        builder.AddContent(34, item.Description);
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Wraps a small RadzenButton in a JalrevioTooltip and reserves nine sequence numbers, from
    /// sequence to sequence+8. Callers must leave that gap between calls. The click is created with
    /// this as receiver, so the component re-renders after onClick completes.
    /// </summary>
    private void RenderTooltipButton(RenderTreeBuilder builder, int sequence, string text, string icon, bool disabled, ButtonStyle style, Func<Task> onClick)
    {
        builder.OpenComponent<JalrevioTooltip>(sequence);
        builder.AddComponentParameter(sequence + 1, "Text", text);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<RadzenButton>(sequence + 3);
            content.AddComponentParameter(sequence + 4, "Icon", icon);
            content.AddComponentParameter(sequence + 5, "Disabled", disabled);
            content.AddComponentParameter(sequence + 6, "Size", ButtonSize.Small);
            content.AddComponentParameter(sequence + 7, "ButtonStyle", style);
            content.AddComponentParameter(sequence + 8, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Static markup that GenericList receives as its EmptyTemplate. It reads "no attachments
    /// present".
    /// </summary>
    private static void RenderEmpty(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"fst-italic fw-light\">Keine Dateianhänge vorhanden</div>");
    }

}
