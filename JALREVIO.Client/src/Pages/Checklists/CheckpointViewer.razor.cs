/*
 * Shows one checklist checkpoint as a read-only Radzen card, with the whole render tree built by
 * hand rather than from Razor markup. OnParametersSet turns the checkpoint's Response into three
 * switch flags and wraps its file entries as disabled attachments; the render helpers read only
 * these derived fields plus the Checkpoint itself. The card holds either a free evaluation or a
 * normal one, an info row, and an attachment panel that collapses and expands. Switches, notes and
 * the upload button are all rendered disabled. Viewing and downloading attachments go through the
 * cascaded message box, the file repository and JS interop.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Radzen;
using Radzen.Blazor;
using System.IO;
using System.Linq.Expressions;

namespace JALREVIO.Client.Pages.Checklists;

[Authorize]
public class CheckpointViewer : ComponentBase
{
    /// <summary>
    /// Defaults to an empty Checkpoint so rendering works before the parent supplies one.
    /// </summary>
    [Parameter] public Checkpoint Checkpoint { get; set; } = new Checkpoint();

    /// <summary>
    /// Supplied by an ancestor that cascades a value under the name "MessageBox". It shows
    /// attachment images and download errors, and stays null if no ancestor provides it.
    /// </summary>
    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox MessageBox { get; set; }

    /// <summary>
    /// Starts true and is never reassigned in this class, so every switch and the upload button
    /// render as disabled.
    /// </summary>
    private bool disabled = true;

    /// <summary>
    /// Rebuilt on each parameter set, so the list always matches the current Checkpoint's file
    /// entries.
    /// </summary>
    private List<Disableable<FileEntry>> attachments = [];
    
    /// <summary>
    /// Each flag backs one switch. At most one is true, because all three come from a single
    /// Response value.
    /// </summary>
    private bool okVal;
    private bool failVal;
    private bool omitVal;

    /// <summary>
    /// Sets the local switch flags each time the parameters change. A flag changed through a switch
    /// callback is therefore reset on the parent's next re-render.
    /// </summary>
    protected override void OnParametersSet()
    {
        // If Response is none of the three values, all flags stay false and no switch shows as on.
        okVal = Checkpoint.Response == ResponseType.Ok;
        failVal = Checkpoint.Response == ResponseType.Fail;
        omitVal = Checkpoint.Response == ResponseType.Omit;

        // For example, two file entries yield two disabled wrappers, each with the entry's
        // Description copied. A null collection yields an empty list instead of throwing.
        attachments = Checkpoint.CheckpointsFileEntries?.Select(x => new Disableable<FileEntry> { Disabled = true, Description = x.FileEntry.Description, Item = x.FileEntry }).ToList() ?? [];
        
        base.OnParametersSet();
    }

    /// <summary>
    /// Read by both the arrow icons and the attachment row's visibility class, so these stay in
    /// step.
    /// </summary>
    private bool showAttachments = false;
    private void onAttachmentToggleClick()
    {
        showAttachments = !showAttachments;
    }

    private async Task onViewAttachment(FileEntry fileEntry)
    {
        await MessageBox.ShowImage(fileEntry);
    }

    [Inject] private JalrevioJs js { set; get; }
    [Inject] private IFileRepo fileRepo { set; get; }
    [Inject] private DialogService dlg { set; get; }

    /// <summary>
    /// Builds the download URL, then has JS interop start the browser download under the stored
    /// file's name.
    /// </summary>
    private async Task onDownloadAttachment(FileEntry fileEntry)
    {
        try
        {
            var url = fileRepo.GetDownloadUrl(fileEntry);
            // Keeps only the last path segment, so "docs/2/report.pdf" becomes "report.pdf".
            var fileName = Path.GetFileName(fileEntry.StorageLocation);

            await js.TriggerFileDownloadAsync(fileName, url);
        }
        catch (Exception)
        {
            // Any failure from building the URL or from interop is discarded and shown as a
            // generic error dialog.
            await MessageBox.Show("Der Anhang konnte nicht heruntergeladen werden.", "Fehler");
        }

    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenCard>(0);
        // Enum ToString gives the member name, so an Ok response yields the CSS class "this-Ok
        // this-disabled".
        builder.AddComponentParameter(1, "class", $"this-{Checkpoint.Response} this-disabled");
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)renderCardContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// Every helper opens a region, so each one numbers its own frames from 0 without clashing with
    /// the caller's sequence numbers.
    /// </summary>
    private void renderCardContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-sm");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "row");
        // The two branches use different region sequences (6 and 7), so the diff treats a change
        // of mode as a replacement and does not patch one layout into the other.
        if (Checkpoint.IsFreeEvaluation)
        {
            builder.OpenRegion(6);
            renderFreeEvaluation(builder);
            builder.CloseRegion();
        }
        else
        {
            builder.OpenRegion(7);
            renderEvaluation(builder);
            builder.CloseRegion();
        }
        builder.CloseElement();

        builder.OpenRegion(8);
        renderInfoRow(builder);
        builder.CloseRegion();

        builder.OpenRegion(9);
        renderAttachments(builder);
        builder.CloseRegion();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Free evaluation shows the notes expanded and offers no Omit switch.
    /// </summary>
    private void renderFreeEvaluation(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-sm");
        renderNotes(builder, 2, "form-control collapse show");
        builder.CloseElement();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-sm-auto");
        builder.AddMarkupContent(5, "<div class=\"row\">Mangel</div>");
        // Here "Ja" is bound to failVal and "Nein" to okVal, the reverse of renderEvaluation.
        renderSwitch(builder, 6, failVal, value => failVal = value, () => failVal, "Ja");
        renderSwitch(builder, 7, okVal, value => okVal = value, () => okVal, "Nein");
        builder.CloseElement();
    }

    private void renderEvaluation(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-sm");
        builder.OpenComponent<TextWithGlossary>(2);
        builder.AddComponentParameter(3, "Text", Checkpoint.Text);
        // Falls back to an empty list so TextWithGlossary never receives a null glossary.
        builder.AddComponentParameter(4, "Glossary", Checkpoint?.Glossary ?? new List<GlossaryEntry>());
        builder.CloseComponent();
        // The notes are shown expanded only when some text exists; empty notes render collapsed.
        renderNotes(builder, 5, "form-control collapse " + (!string.IsNullOrEmpty(Checkpoint.Notes) ? "show" : ""));
        builder.CloseElement();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "col-sm-auto");
        renderSwitch(builder, 8, okVal, value => okVal = value, () => okVal, "Ja");
        renderSwitch(builder, 9, failVal, value => failVal = value, () => failVal, "Nein");
        if (Checkpoint.Omissible)
        {
            // The Omit switch appears only for omissible checkpoints. Sequence 10 is skipped when
            // it is absent, which the diff handles.
            renderSwitch(builder, 10, omitVal, value => omitVal = value, () => omitVal, "Entf.");
        }
        builder.CloseElement();
    }

    private void renderNotes(RenderTreeBuilder builder, int sequence, string cssClass)
    {
        // Takes the caller's sequence for the region, so both evaluation modes can embed the notes
        // at different positions.
        builder.OpenRegion(sequence);
        builder.OpenComponent<InputText>(0);
        builder.AddComponentParameter(1, "class", cssClass);
        // InputText passes unknown parameters through as HTML attributes, so this becomes the
        // input's disabled attribute.
        builder.AddComponentParameter(2, "disabled", "disabled");
        builder.AddComponentParameter(3, "Value", Checkpoint.Notes);
        // A change would write straight into the Checkpoint parameter object, which the parent
        // shares.
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Checkpoint.Notes = value));
        // InputText requires a ValueExpression to link the value to its field, and it throws
        // without one.
        builder.AddComponentParameter(5, "ValueExpression", (Expression<Func<string>>)(() => Checkpoint.Notes));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// value, setValue and valueExpression must all refer to the same flag, or the switch shows one
    /// field and updates another.
    /// </summary>
    private void renderSwitch(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression, string label)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-sm d-flex this-result");
        builder.OpenComponent<RadzenSwitch>(4);
        builder.AddComponentParameter(5, "Disabled", disabled);
        builder.AddComponentParameter(6, "Value", value);
        // The callback changes only the local flag. Checkpoint.Response is left unchanged.
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.AddComponentParameter(8, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.AddContent(9, label);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The row holds an optional hazard tooltip, the legal reference or a placeholder, and the
    /// attachment toggle.
    /// </summary>
    private void renderInfoRow(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mt-3");

        // The hazard column is left out entirely when there is no hazard text.
        if (!string.IsNullOrEmpty(Checkpoint.Hazard))
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-auto");
            builder.OpenComponent<JalrevioTooltip>(4);
            builder.AddComponentParameter(5, "Text", Checkpoint.Hazard);
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)renderHazardLink);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "col-sm");
        if (!string.IsNullOrEmpty(Checkpoint.Legal))
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "small text-muted fst-italic d-inline-flex");
            builder.OpenComponent<RadzenIcon>(11);
            builder.AddComponentParameter(12, "Style", "justify-content: normal !important");
            builder.AddComponentParameter(13, "Icon", "info");
            builder.CloseComponent();
            builder.OpenElement(14, "span");
            builder.AddAttribute(15, "class", "ms-1");
            builder.AddContent(16, Checkpoint.Legal);
            builder.AddContent(17, " ");
            // Legal2 is appended after a separator only when present; otherwise an empty string is
            // added so the frame structure stays the same.
            builder.AddContent(18, !string.IsNullOrEmpty(Checkpoint.Legal2) ? " / " + Checkpoint.Legal2 : "");
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            // A non-breaking-space div keeps the column from collapsing when there is no legal
            // text.
            builder.AddMarkupContent(19, "<div>&nbsp;</div>");
        }
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "col-sm-auto");
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "text-muted small fst-italic text-end this-toggle");
        // An EventCallback bound to this component triggers a re-render after the toggle, which
        // flips the arrows and the attachment row.
        builder.AddAttribute(24, "onclick", EventCallback.Factory.Create(this, onAttachmentToggleClick));
        builder.AddContent(25, "Anhänge ");
        // Count on a null collection gives null, and null > 0 is false, so no badge is shown for a
        // missing or empty list.
        if (Checkpoint.CheckpointsFileEntries?.Count > 0)
        {
            builder.OpenComponent<RadzenBadge>(26);
            builder.AddComponentParameter(27, "BadgeStyle", BadgeStyle.Secondary);
            builder.AddComponentParameter(28, "IsPill", true);
            builder.AddComponentParameter(29, "Text", $"{Checkpoint.CheckpointsFileEntries?.Count}");
            builder.AddComponentParameter(30, "class", "rz-ms-2");
            builder.CloseComponent();
        }
        builder.OpenElement(31, "i");
        // Exactly one arrow is visible: up while collapsed, and down (below) while expanded.
        builder.AddAttribute(32, "class", "rz-button-icon-left rzi " + (showAttachments ? "d-none" : "d-inherit"));
        builder.AddContent(33, "keyboard_arrow_up");
        builder.CloseElement();
        builder.OpenElement(34, "i");
        builder.AddAttribute(35, "class", "rz-button-icon-left rzi " + (showAttachments ? "d-inherit" : "d-none"));
        builder.AddContent(36, "keyboard_arrow_down");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// The link only serves as the tooltip's target; the hazard text comes from the tooltip's Text
    /// parameter.
    /// </summary>
    private void renderHazardLink(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "href", "#");
        builder.AddAttribute(2, "class", "small this-hazardlink");
        // Stops the "#" href from navigating or jumping to the page top when clicked.
        builder.AddEventPreventDefaultAttribute(3, "onclick", true);
        builder.OpenComponent<RadzenIcon>(4);
        builder.AddComponentParameter(5, "Icon", "report");
        builder.CloseComponent();
        builder.AddMarkupContent(6, "<span ml-1>Gefährdung</span>");
        builder.CloseElement();
    }

    private void renderAttachments(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // The panel is hidden with d-none rather than left out, so AttachmentsList stays in the
        // render tree across toggles.
        builder.AddAttribute(1, "class", "row this-attachment " + (showAttachments ? "d-inherit" : "d-none") + " this-disabled");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-sm");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "row");
        builder.AddMarkupContent(6, "<div class=\"col-sm h6\">Dateianhänge</div>");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "col-sm-auto");
        builder.OpenComponent<InputFileButton>(9);
        builder.AddComponentParameter(10, "Button", true);
        builder.AddComponentParameter(11, "Text", "Neu");
        builder.AddComponentParameter(12, "Icon", "add_circle_outline");
        builder.AddComponentParameter(13, "Disabled", disabled);
        builder.AddComponentParameter(14, "Capture", true);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Gets the disabled wrappers built in OnParametersSet; view and download are routed back
        // to this component's handlers.
        builder.OpenComponent<AttachmentsList>(15);
        builder.AddComponentParameter(16, "Attachments", attachments);
        builder.AddComponentParameter(17, "OnViewAttachment", EventCallback.Factory.Create<FileEntry>(this, onViewAttachment));
        builder.AddComponentParameter(18, "OnDownloadAttachment", EventCallback.Factory.Create<FileEntry>(this, onDownloadAttachment));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

}
