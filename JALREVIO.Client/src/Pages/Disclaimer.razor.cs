/*
 * Renders a legal-notice page at /disclaimer. The page has a header with a back button, an about
 * section naming the configured application and the licensee, then fixed data-protection and
 * liability text. The licensee name is fetched once from the identity repository during
 * initialization and kept in a field that the hand-written render tree reads. The application name
 * comes from Config["AppName"] and the back action from OnBack, both inherited from
 * BasePageComponent.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages
{
    /// <summary>
    /// AllowAnonymous takes precedence over Authorize in ASP.NET Core, so the page can be opened
    /// without signing in.
    /// </summary>
    [Authorize]
    [AllowAnonymous]
    [Route("/disclaimer")]
    public class Disclaimer : BasePageComponent
    {
        /// <summary>
        /// Ten spaces hold the emphasized licensee slot open as a placeholder until the tenant
        /// description arrives.
        /// </summary>
        private string licensee = "          ";

        [Inject]
        private IIdentityRepo? repo { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // If this call completes asynchronously, Blazor first renders the page with the
            // placeholder, then renders again after initialization finishes with the fetched name.
            licensee = await repo.GetTenantDescription();
            await base.OnInitializedAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals that let the renderer diff frames between
            // renders, so each call site keeps its own constant number and none may be computed or
            // reused.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container d-sm-flex flex-column");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row jalrevio-title");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-sm-flex");
            builder.OpenComponent<RadzenButton>(6);
            builder.AddComponentParameter(7, "Icon", "arrow_back");
            // Creating the callback with this as receiver makes the component re-render after
            // OnBack runs.
            builder.AddComponentParameter(8, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnBack)));
            builder.CloseComponent();
            builder.AddMarkupContent(9, "<h3 class=\"mb-0 ms-2\">Rechtliche Hinweise</h3>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row jalrevio-content");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "col");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "row");
            builder.OpenElement(16, "h1");
            builder.AddMarkupContent(17, "Über ");
            // AddContent emits HTML-encoded text, unlike AddMarkupContent, so the configured name
            // here and the licensee below appear as literal text.
            builder.AddContent(18, Config["AppName"]);
            builder.CloseElement();
            builder.OpenElement(19, "p");
            builder.AddContent(20, Config["AppName"]);
            builder.AddMarkupContent(21, " ist eine Handlungshilfe zur strukturierten Umsetzung der Vorgaben der Unfallverhütungsvorschrift »Überfallprävention« und ein Produkt der ");
            builder.AddMarkupContent(22, "<em>Nordlicht Software AG</em>. ");
            builder.CloseElement();
            builder.OpenElement(23, "p");
            builder.AddMarkupContent(24, " Diese Version ist lizensiert für ");
            builder.OpenElement(25, "em");
            builder.AddContent(26, licensee);
            builder.CloseElement();
            builder.AddMarkupContent(27, " und darf ausschließlich vom Lizenznehmer verwendet werden.");
            builder.CloseElement();
            builder.CloseElement();

            // The unchanging sections go in as single raw-markup frames, since nothing in them
            // depends on state.
            builder.AddMarkupContent(28,
                "<div class=\"row\"><h1>Datenschutz</h1>" +
                "<p>Die Verarbeitung und Speicherung von Daten erfolgt ausschließlich im Auftrag und auf Veranlassung des Lizenznehmers. " +
                "Bei Fragen zum Datenschutz und der Verarbeitung von personenbezogenen Daten wenden Sie sich bitte an den Lizenznehmer.</p></div>");
            builder.AddMarkupContent(29,
                "<div class=\"row\"><h1>Haftungsausschluss</h1>" +
                "<p>Die Inhalte dieses Moduls wurden von Fachautoren sorgfältig erstellt. Sie beruhen auf Quellen, die als verlässlich angesehen werden dürfen. " +
                "Dennoch können inhaltliche und sachliche Fehler nicht ausgeschlossen werden. Die Nordlicht Software AG und die Autoren und Bearbeiter machen in Bezug " +
                "auf die in diesem Modul enthaltenen Informationen keine Zusicherungen und schließen jede Haftung – beispielsweise für die Vollständigkeit, die " +
                "Richtigkeit und die Aktualität der Inhalte – aus. Es wird empfohlen, im Einzelfall weitere fachkundige Quellen zu konsultieren oder fachkundigen Rat einzuholen.</p></div>");

            // Closes, in order, the col div, the jalrevio-content row and the outer container
            // opened at the top.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
