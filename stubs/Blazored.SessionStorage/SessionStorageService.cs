// Stand-in for Blazored.SessionStorage (package not served by NuGet): the string members the client's auth classes use.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Blazored.SessionStorage;

/// <summary>Reads and writes string items of the browser's sessionStorage.</summary>
public interface ISessionStorageService
{
	/// <summary>
	/// Only the string members: Blazored's interface also has typed get and set, ClearAsync,
	/// ContainKeyAsync, KeyAsync, LengthAsync and change events.
	/// </summary>
	ValueTask<string?> GetItemAsStringAsync(string key, CancellationToken cancellationToken = default);
	ValueTask SetItemAsStringAsync(string key, string data, CancellationToken cancellationToken = default);
	ValueTask RemoveItemAsync(string key, CancellationToken cancellationToken = default);
}

public class SessionStorageService : ISessionStorageService
{
	private readonly IJSRuntime _js;

	public SessionStorageService(IJSRuntime js) => _js = js;

	public ValueTask<string?> GetItemAsStringAsync(string key, CancellationToken cancellationToken = default)
		=> _js.InvokeAsync<string?>("sessionStorage.getItem", cancellationToken, key);

	public ValueTask SetItemAsStringAsync(string key, string data, CancellationToken cancellationToken = default)
		=> _js.InvokeVoidAsync("sessionStorage.setItem", cancellationToken, key, data);

	public ValueTask RemoveItemAsync(string key, CancellationToken cancellationToken = default)
		=> _js.InvokeVoidAsync("sessionStorage.removeItem", cancellationToken, key);
}

public static class ServiceCollectionExtensions
{
	/// <summary>
	/// Registers only this async service, while Blazored's method also registers
	/// ISyncSessionStorageService.
	/// </summary>
	public static IServiceCollection AddBlazoredSessionStorage(this IServiceCollection services)
		=> services.AddScoped<ISessionStorageService, SessionStorageService>();
}
