using JALREVIO.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace JALREVIO.Client.Helpers;

public static class NavigationManagerExtensions
{
    /// <summary>
    /// Opens a new tab using an external Javascript function  
    /// </summary>
    /// <param name="navigator">NavigationManager</param>
    /// <param name="jsRuntime">Javascript Runtime for calling the corresponsding functions</param>
    /// <param name="url">page url (can be an url by on the web server</param>
    /// <param name="content">Optiona content to send to other functions</param>
    public static async Task NavigateToNewWindowAsync(this NavigationManager navigator, IJSRuntime jsRuntime, string url, string content)
    {
        // Needs a global JavaScript function named OpenInNewWindow on the page; if it is missing,
        // InvokeAsync throws a JSException. The NavigationManager itself is not used.
        await jsRuntime.InvokeAsync<object>("OpenInNewWindow", url, content);
    }
}
