/*
 * Calls functions of a JavaScript module for downloads, file saving, scrolling and streaming media
 * into elements. Every method awaits the same lazily created module reference, and disposal
 * releases that reference only if the module was loaded.
 */
using Microsoft.JSInterop;

namespace JALREVIO.Client.Helpers;

/// <summary>
/// Wraps the jalrevio.js module, which is imported lazily on first use and shared by all calls.
/// </summary>
public sealed class JalrevioJs : IAsyncDisposable
{
    private IHttpService _httpService;
    private readonly Lazy<Task<IJSObjectReference>> _module;

    public JalrevioJs(IJSRuntime js, IHttpService httpService)
    {
        _httpService = httpService;
        // The Lazy caches the import Task, so the module is imported once, on first use. If the
        // import fails, the faulted Task stays cached and later calls fail the same way.
        _module = new(() => js.InvokeAsync<IJSObjectReference>("import", $"./js/jalrevio.js").AsTask());
    }

    public async ValueTask TriggerFileDownloadAsync(string fileName, string url)
    {
        var ticketResult = await _httpService.Post<object, string>("api/DownloadTicket", null);
        // The ticket comes from an authenticated POST with a null body and is appended with '&',
        // so url must already contain a query string. For example, url "api/files?id=5" with
        // ticket "a+b" becomes "api/files?id=5&ticket=a%2Bb".
        var urlWithTicket = $"{url}&ticket={Uri.EscapeDataString(ticketResult.Response)}";
        var module = await _module.Value;
        await module.InvokeVoidAsync("triggerFileDownload", fileName, urlWithTicket);
    }

    public async ValueTask SaveAsFileAsync(string fileName, string bytesBase64)
    {
        var module = await _module.Value;
        await module.InvokeVoidAsync("saveAsFile", fileName, bytesBase64);
    }

    public async ValueTask ScrollToAccordionItemAsync(int index)
    {
        var module = await _module.Value;
        await module.InvokeVoidAsync("scrollToAccordionItem", index);
    }

    public async ValueTask ScrollToNamedItemAsync(string elementName) {
        var module = await _module.Value;
        await module.InvokeVoidAsync("scrollToNamedItem", elementName);
    }

    public async ValueTask SetSourceFromStreamAsync(string elementId, DotNetStreamReference stream, string contentType)
    {
        var module = await _module.Value;
        await module.InvokeVoidAsync("setSourceFromStream", elementId, stream, contentType);
    }

    public async ValueTask DisposeAsync()
    {
        // Returns early when the module was never imported, so disposing never triggers an import.
        if (!_module.IsValueCreated)
        {
            return;
        }

        var module = await _module.Value;
        await module.DisposeAsync();
    }
}
