/*
 * Presents a styled Radzen button as the trigger for a hidden file input. The button is wrapped in
 * a label tied to the input by a per-instance id, and it ignores pointer events, so a click
 * reaches the label, which opens the input's file picker. The chosen files arrive through
 * OnChange.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Shared;
[Authorize]
public class InputFileButton : ComponentBase
{
    [Parameter]
    public bool IsBusy { get; set; } = false;

    [Parameter]
    public bool Multiple { get; set; } = false;

    [Parameter]
    public bool Capture { get; set; } = false;

    [Parameter]
    public bool Disabled { get; set; } = false;

    [Parameter]
    public string Icon { get; set; } = "videocam";
    [Parameter]
    public string Text { get; set; } = "Datei auswählen";

    [Parameter]
    public EventCallback<InputFileChangeEventArgs> OnChange { get; set; }

    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? AdditionalAttributes { get; set; }

    /// <summary>
    /// A new GUID per instance keeps several of these buttons on one page from opening each other's
    /// inputs.
    /// </summary>
    private readonly string id = Guid.NewGuid().ToString();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "for", id);

        builder.OpenComponent<RadzenButton>(2);
        builder.AddComponentParameter(3, "Icon", Icon);
        // Lets clicks pass through to the label; the button itself handles none.
        builder.AddComponentParameter(4, "Style", "pointer-events: none;");
        builder.AddComponentParameter(5, "Text", Text);
        builder.AddComponentParameter(6, "IsBusy", IsBusy);
        builder.AddComponentParameter(7, "BusyText", "Upload ...");
        builder.AddComponentParameter(8, "Size", ButtonSize.Small);
        // A plain button type keeps it from submitting an enclosing form.
        builder.AddComponentParameter(9, "ButtonType", ButtonType.Button);
        builder.AddComponentParameter(10, "ButtonStyle", ButtonStyle.Secondary);
        builder.AddComponentParameter(11, "Disabled", Disabled);
        builder.CloseComponent();

        // Multiple takes precedence over Capture; with neither set, no file input is rendered.
        if (Multiple)
        {
            builder.OpenComponent<InputFile>(12);
            builder.AddComponentParameter(13, "id", id);
            // Lower-case names such as hidden, multiple and accept are not InputFile parameters,
            // so they end up as attributes on the input element.
            builder.AddComponentParameter(14, "hidden", true);
            builder.AddComponentParameter(15, "OnChange", EventCallback.Factory.Create(this, OnChange));
            builder.AddComponentParameter(16, "multiple", true);
            builder.AddComponentParameter(17, "disabled", Disabled);
            builder.CloseComponent();
        }
        else if (Capture)
        {
            builder.OpenComponent<InputFile>(18);
            builder.AddComponentParameter(19, "id", id);
            builder.AddComponentParameter(20, "hidden", true);
            builder.AddComponentParameter(21, "OnChange", EventCallback.Factory.Create(this, OnChange));
            // Limits the picker to images and asks the browser to capture one directly.
            builder.AddComponentParameter(22, "accept", "image/*");
            builder.AddComponentParameter(23, "capture", true);
            builder.AddComponentParameter(24, "disabled", Disabled);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
