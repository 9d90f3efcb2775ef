/*
 * Lays out the application shell: a title from configuration, Radzen's dialog host, the
 * unsaved-changes navigation guard, a header with navigation and login state, the routed body, and
 * a footer with licensee and version. It also implements IMessageBox by delegating to Radzen's
 * DialogService. It passes itself down as a fixed cascading value named MessageBox, so pages can
 * open confirmations, messages and image previews without injecting the service themselves.
 * OnInitializedAsync fills the licensee text once.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Radzen;
using Radzen.Blazor;
using System.Threading.Tasks;

namespace JALREVIO.Client.Shared
{
    [Authorize]
    public class MainLayout : LayoutComponentBase, IMessageBox
    {
        [Inject] private DialogService dlg { get; set; } = null!;
        [Inject] private IConfiguration Config { get; set; } = null!;
        /// <summary>
        /// Footer licensee text. It stays empty until OnInitializedAsync completes, so a render
        /// that happens during the awaits shows a blank name.
        /// </summary>
        string licensee = "";
        [Inject] private IIdentityRepo repo { get; set; } = null!;
        [Inject] private AuthenticationStateProvider auth { get;set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            // Writes the full version string to the browser console each time the layout
            // initializes.
            Console.WriteLine($"Version: {AppVersion.FullVersion}");
            var authState = await auth.GetAuthenticationStateAsync();
            // Identity is asserted non-null here; an anonymous visitor still has an identity whose
            // IsAuthenticated is false.
            if (authState.User.Identity!.IsAuthenticated)
            {
                // Signed-in users take the description from their principal; anonymous visitors
                // fall back to the repository call below.
                licensee = authState.User.TenantDescription();
            }
            else
            {
                licensee = await repo.GetTenantDescription();
            }
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Passes Radzen's result through unchanged: true for confirm, false for cancel, and null
        /// when the dialog closes without either choice.
        /// </summary>
        public async Task<bool?> Confirm(string message, string title, ConfirmOptions opts)
        {
            var confirm = await dlg.Confirm(message: message, title: title, options: opts);
            return confirm;
        }

        public async Task Show(string message, string title)
        {
            // Builds the dialog body inline, with the message in a paragraph and a single Ok
            // button. The returned task completes only once the dialog has been closed.
            await dlg.OpenAsync(title, (RenderFragment<DialogService>)(ds => (RenderFragment)(__builder2 => {
            __builder2.OpenElement(39, "div");
            __builder2.OpenElement(40, "p");
            // white-space pre-line makes line breaks inside message appear as separate lines. The
            // capital S is harmless because HTML attribute names are case-insensitive.
            __builder2.AddAttribute(41, "Style", "margin-bottom: 1rem; white-space: pre-line");
            __builder2.AddContent(42, message);
            __builder2.CloseElement();
            __builder2.AddMarkupContent(43, "\r\n        ");
            __builder2.OpenElement(44, "div");
            __builder2.AddAttribute(45, "class", "row");
            __builder2.OpenElement(46, "div");
            __builder2.AddAttribute(47, "class", "col-md-12");
            __builder2.OpenComponent<RadzenButton>(48);
            __builder2.AddComponentParameter(49, "Text", "Ok");
            // ds is the DialogService handed to this fragment, so Close(true) ends exactly this
            // dialog.
            __builder2.AddComponentParameter(50, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => ds.Close(true)));
            __builder2.AddComponentParameter(51, "Style", "margin-bottom: 10px; width: 150px");
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(52, "\r\n");
        })));
        }
        public async Task ShowImage(FileEntry fileEntry)
        {
            // The key must match the parameter name on ShowImageDlg, because Radzen assigns
            // dictionary entries to component parameters by name.
            var dlgData = new Dictionary<string, object>() { {"FileEntry", fileEntry }};
            // The title combines description and display file name, for example "Plan (plan.png)".
            // The 90% height and width give the image most of the viewport.
            await dlg.OpenAsync<ShowImageDlg>($"{fileEntry.Description} ({fileEntry.DisplayFilename})", dlgData, new DialogOptions() { Height = "90%", Width = "90%" } );
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PageTitle>(0);
            __builder.AddAttribute(1, "ChildContent", (RenderFragment)(__builder2 => {
            // AppName is read from configuration on every render; if the key is missing, the title
            // is empty.
            __builder2.AddContent(2, Config["AppName"]);
        }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(3, "\r\n\r\n");
            // RadzenComponents hosts Radzen's dialogs and overlays. Without it, dlg.Confirm and
            // dlg.OpenAsync would have nowhere to render.
            __builder.OpenComponent<RadzenComponents>(4);
            __builder.CloseComponent();
            __builder.AddMarkupContent(5, "\r\n");
            // Placed once in the layout, so the navigation guard covers every page rendered inside
            // this layout.
            __builder.OpenComponent<UnsavedChangesLock>(6);
            __builder.CloseComponent();
            __builder.AddMarkupContent(7, "\r\n\r\n");
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "id", "jalrevio-page");
            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "jalrevio-main-header px-4 auth");
            __builder.OpenComponent<NavMenu>(12);
            __builder.CloseComponent();
            __builder.AddMarkupContent(13, "\r\n        ");
            __builder.OpenElement(14, "div");
            __builder.AddAttribute(15, "class", "loginframe");
            __builder.OpenComponent<LoginDisplay>(16);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(17, "\r\n\r\n    ");
            __builder.OpenElement(18, "div");
            __builder.AddAttribute(19, "class", "jalrevio-main-content px-4");
            // IsFixed skips change tracking because the same instance serves for the layout's
            // whole lifetime. Consumers must request the name MessageBox.
            __builder.OpenComponent<CascadingValue<MainLayout>>(20);
            __builder.AddComponentParameter(21, "Value", this);
            __builder.AddComponentParameter(22, "Name", "MessageBox");
            __builder.AddComponentParameter(23, "IsFixed", true);
            __builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(__builder2 => {
            __builder2.AddContent(25, Body);
        }));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(26, "\r\n\r\n    ");
            __builder.OpenElement(27, "div");
            __builder.AddAttribute(28, "class", "jalrevio-main-footer px-4");
            __builder.AddMarkupContent(29, "<a href=\"disclaimer\" class=\"float-start fst-italic\">Rechtliche Hinweise</a>\r\n        ");
            __builder.OpenElement(30, "a");
            __builder.AddAttribute(31, "href", "#");
            __builder.AddAttribute(32, "class", "float-end fst-italic");
            __builder.AddMarkupContent(33, "Lizensiert für ");
            // Blank until initialization finishes and the layout renders again.
            __builder.AddContent(34, licensee);
            __builder.AddContent(35, " – Ver. ");
            __builder.AddContent(36, AppVersion.DisplayVersion);
            __builder.AddContent(37, " © ");
            __builder.AddContent(38, AppVersion.Copyright);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
