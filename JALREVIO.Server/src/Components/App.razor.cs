/*
 * Builds the server-rendered root HTML page by hand on a RenderTreeBuilder instead of markup.
 * OnInitialized first sets no-cache headers on the current response, then BuildRenderTree writes
 * the head and body. In the head, asset links are resolved through Assets, and the manifest,
 * icons, extra stylesheet and title depend on the configured "Branding" value. HeadOutlet and the
 * client Routes component both run as interactive WebAssembly without prerendering, next to static
 * loading and error placeholders and the framework scripts.
 */
using JALREVIO.Shared.Others;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace JALREVIO.Server.Components;

public class App : ComponentBase
{
    /// <summary>
    /// One shared mode instance; with prerender off, the server emits no component markup for
    /// HeadOutlet or Routes, so only the static loading block sits in the body at first.
    /// </summary>
    private static readonly IComponentRenderMode WebAssemblyNoPrerender = new InteractiveWebAssemblyRenderMode(prerender: false);

    /// <summary>
    /// Cascaded from the request during static server rendering; OnInitialized and BaseHref
    /// dereference it without a null check.
    /// </summary>
    [CascadingParameter]
    private HttpContext HttpContext { get; set; }

    [Inject]
    private IConfiguration Config { get; set; }

    /// <summary>
    /// Re-reads the configuration on each access rather than caching the result.
    /// </summary>
    private bool IsWeltania => Branding.IsWeltania(Config["Branding"]);
    /// <summary>
    /// PathBase plus a trailing slash, e.g. PathBase "/app" gives "/app/" and an empty PathBase
    /// gives "/", so relative asset URLs resolve under the app's mount point.
    /// </summary>
    private string BaseHref => $"{HttpContext.Request.PathBase}/";

    /// <summary>
    /// Runs before BuildRenderTree, while the response headers can still be changed.
    /// </summary>
    protected override void OnInitialized()
    {
        // Verhindert, dass die Framework-CSS/JS/manifest aus dem Browser-Cache
        // kommt und Änderungen dort versteckt.
        HttpContext.Response.Headers.CacheControl = "no-cache, no-store";
        HttpContext.Response.Headers.Pragma = "no-cache";
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Uses three sequence numbers (sequence to sequence+2), which is why each call is followed
        // by whitespace markup at sequence+3 and the next call starts at sequence+4.
        void AddStylesheet(int sequence, string asset)
        {
            builder.OpenElement(sequence, "link");
            builder.AddAttribute(sequence + 1, "href", Assets[asset]);
            builder.AddAttribute(sequence + 2, "rel", "stylesheet");
            builder.CloseElement();
        }

        // Uses two sequence numbers, sequence and sequence+1, so the next item after a call at 50
        // starts at 52.
        void AddScript(int sequence, string asset)
        {
            builder.OpenElement(sequence, "script");
            builder.AddAttribute(sequence + 1, "src", Assets[asset]);
            builder.CloseElement();
        }

        // Sequence numbers are fixed per source position so the diffing stays stable; each branch
        // below has its own numbers (33/36 versus 37).
        builder.AddMarkupContent(0, "<!DOCTYPE html>\n");
        builder.OpenElement(1, "html");
        builder.AddAttribute(2, "lang", "de");

        builder.OpenElement(3, "head");
        builder.AddMarkupContent(4, "<meta charset=\"utf-8\">\n    <meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0, maximum-scale=1.0, user-scalable=no\">\n    ");
        builder.OpenElement(5, "base");
        builder.AddAttribute(6, "href", BaseHref);
        builder.CloseElement();
        builder.AddMarkupContent(7, "\n    ");
        builder.OpenComponent<ResourcePreloader>(8);
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\n    ");
        AddStylesheet(10, "dist/bootstrap/css/bootstrap.min.css");
        builder.AddMarkupContent(13, "\n    ");
        AddStylesheet(14, "css/app.css");
        builder.AddMarkupContent(17, "\n    ");
        AddStylesheet(18, "_content/Radzen.Blazor/css/default-base.css");
        builder.AddMarkupContent(21, "\n    ");
        AddStylesheet(22, "_content/BlazorPro.Spinkit/spinkit.min.css");
        builder.AddMarkupContent(25, "\n    ");
        AddStylesheet(26, "css/JALREVIO.css");
        builder.AddMarkupContent(29, "\n    ");
        AddStylesheet(30, "JALREVIO.Server.styles.css");
        // Weltania branding adds its own stylesheet after the common ones, so it can override
        // them, and swaps in its manifest, touch icon and .ico favicon.
        if (IsWeltania)
        {
            AddStylesheet(33, "css/WELTANIA.css");
            builder.AddMarkupContent(36, "\n        <link href=\"manifest_weltania.json\" rel=\"manifest\">\n        <link rel=\"apple-touch-icon\" sizes=\"512x512\" href=\"icon-512_weltania.png\">\n        <link rel=\"icon\" href=\"favicon_weltania.ico\" type=\"image/x-icon\">");
        }
        else
        {
            builder.AddMarkupContent(37, "<link href=\"manifest.json\" rel=\"manifest\">\n        <link rel=\"apple-touch-icon\" sizes=\"512x512\" href=\"icon-512.png\">\n        <link rel=\"icon\" href=\"favicon.png\" type=\"image/png\">");
        }
        builder.OpenElement(38, "title");
        builder.AddContent(39, Branding.AppName(Config["Branding"]));
        builder.CloseElement();
        builder.AddMarkupContent(40, "\n    ");
        // Emits the import map that the framework script and modules use to resolve module URLs.
        builder.OpenComponent<ImportMap>(41);
        builder.CloseComponent();
        builder.AddMarkupContent(42, "\n    ");
        // HeadOutlet needs the same render mode as Routes so that head content set by client pages
        // reaches this head.
        builder.OpenComponent<HeadOutlet>(43);
        builder.AddComponentRenderMode(WebAssemblyNoPrerender);
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(44, "\n");
        builder.OpenElement(45, "body");
        builder.AddMarkupContent(46, "<div id=\"jalrevio-loading\">\n        Wird geladen...\n        <div class=\"jalrevio-loading-bar\"><div></div></div></div>\n    ");
        // The whole client router runs in the browser; nothing of it is rendered on the server.
        builder.OpenComponent<JALREVIO.Client.Routes>(47);
        builder.AddComponentRenderMode(WebAssemblyNoPrerender);
        builder.CloseComponent();
        builder.AddMarkupContent(48, "\n\n    ");
        builder.AddMarkupContent(49, "<div id=\"blazor-error-ui\">\n        An unhandled error has occurred.\n        <a href class=\"reload\">Reload</a>\n        <a class=\"dismiss\">🗙</a></div>\n    ");
        AddScript(50, "_framework/blazor.web.js");
        builder.AddMarkupContent(52, "\n    ");
        builder.AddMarkupContent(53, "<script>\n        // No-op Service Worker (ohne Caching), nur damit die App installierbar bleibt\n        navigator.serviceWorker?.register('service-worker.js');\n    </script>\n    ");
        AddScript(54, "_content/Radzen.Blazor/Radzen.Blazor.js");
        builder.CloseElement();

        builder.CloseElement();
    }
}
