/*
 * The editable counterpart of the attachment index list. Each FileEntry comes wrapped in
 * Disableable, and rows add a delete button and a description input. The per-item Disabled flag
 * locks only delete and the description, while view and download stay available. Description edits
 * are written straight into the FileEntry the parent passed in, so the parent sees them without
 * any callback. Deleting only raises OnDeleteAttachment, and removing the entry is left to the
 * parent.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using System.Linq.Expressions;
using System.Net;

namespace JALREVIO.Client.Shared;

[Authorize]
public class AttachmentsList : ComponentBase
{
    
    [Parameter] public ICollection<Disableable<FileEntry>> Attachments { get; set; }

    [Parameter] public EventCallback<FileEntry> OnViewAttachment { get; set; }
    
    [Parameter] public EventCallback<FileEntry> OnDownloadAttachment { get; set; }
    
    [Parameter] public EventCallback<FileEntry> OnDeleteAttachment { get; set; }

    private async Task onViewAttachment(FileEntry item)
    {
        await OnViewAttachment.InvokeAsync(item);
    }

    private async Task onDownloadAttachment(FileEntry item)
    {
        await OnDownloadAttachment.InvokeAsync(item);
    }
    
    private async Task onDeleteAttachment(FileEntry item)
    {
        await OnDeleteAttachment.InvokeAsync(item);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GenericList<Disableable<FileEntry>>>(0);
        builder.AddComponentParameter(1, "List", Attachments);
        builder.AddComponentParameter(2, "ElementTemplate", (RenderFragment<Disableable<FileEntry>>)(disableableItem => row => RenderAttachment(row, disableableItem)));
        // Sequence 49 lies outside the numbers used inside a row (3–48 and 50).
        builder.AddComponentParameter(49, "EmptyTemplate", (RenderFragment)RenderEmpty);
        builder.CloseComponent();
    }

    private void RenderAttachment(RenderTreeBuilder builder, Disableable<FileEntry> disableableItem)
    {
        var item = disableableItem.Item;

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "row d-flex align-items-baseline");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "col-sm-2");
        // The three tooltip buttons occupy sequences 7–15, 17–25 and 27–35, with markup at 16 and
        // 26. Row content resumes at 36.
        RenderTooltipButton(builder, 7, "Anzeigen", "north_east", !item.IsImage(), ButtonStyle.Info, () => onViewAttachment(item));
        builder.AddMarkupContent(16, "\r\n                ");
        RenderTooltipButton(builder, 17, "Download", "download", false, ButtonStyle.Info, () => onDownloadAttachment(item));
        builder.AddMarkupContent(26, "\r\n                ");
        // Delete is disabled per item through Disableable.Disabled.
        RenderTooltipButton(builder, 27, "Löschen", "close_small", disableableItem.Disabled, ButtonStyle.Primary, () => onDeleteAttachment(item));
        builder.CloseElement();

        builder.AddMarkupContent(36, "\r\n            ");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "col-sm-3");
        builder.AddContent(39, WebUtility.HtmlDecode(item.DisplayFilename));
        builder.CloseElement();

        builder.AddMarkupContent(40, "\r\n            ");
        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "col-sm-7");
        builder.OpenComponent<InputText>(43);
        builder.AddComponentParameter(44, "class", "form-control w-100");
        // Locked rows show no placeholder prompt, only the existing description.
        builder.AddComponentParameter(45, "placeholder", disableableItem.Disabled ? "" : "Beschreibung");
        builder.AddComponentParameter(46, "disabled", disableableItem.Disabled);
        builder.AddComponentParameter(47, "Value", item.Description);
        // The edit mutates the shared FileEntry directly rather than raising an event.
        builder.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<string>(this, value => item.Description = value));
        // InputText needs ValueExpression and a cascading EditContext, so this list must be
        // rendered inside an EditForm or it throws.
        builder.AddComponentParameter(50, "ValueExpression", (Expression<Func<string>>)(() => item.Description));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Same helper as in the index list. It reserves sequence through sequence+8 for the tooltip
    /// and button.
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

    private static void RenderEmpty(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"fst-italic fw-light\">Keine Dateianhänge vorhanden</div>");
    }

}
