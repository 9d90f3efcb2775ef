/*
 * Dialog body that displays one file as an image. It renders an empty img element, fetches the
 * FileEntry's content from the file repository, and passes the stream with the file type to a
 * JavaScript helper that sets the image source.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Radzen;


namespace JALREVIO.Client.Shared
{
    [Authorize]
    [Route("/showimagesDlg")]
    public class ShowImageDlg : ComponentBase
    {
        [Inject] private JalrevioJs JS {  get; set; } = null!;
        [Inject] private IFileRepo fileRepo { get; set; } = null!;
        private bool hasSource = false;

        [Parameter] public FileEntry? FileEntry { get; set; }
        [Inject] private DialogService dlg { get; set; } = null!;

        protected override async Task OnParametersSetAsync()
        {
            // hasSource makes the load happen once per instance, so any later parameter update
            // keeps the first image, even if it brings a different FileEntry.
            if (FileEntry == null || hasSource) return;
            
            var content = await fileRepo.GetFileStream(FileEntry);
            var stream = new DotNetStreamReference(content);
            await JS.SetSourceFromStreamAsync("the-image", stream, FileEntry.FileType);

            hasSource = true;

            await base.OnParametersSetAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<img id=\"the-image\" style=\"width:99%; height: 99%; object-fit: contain\">");
        }
    }
}
