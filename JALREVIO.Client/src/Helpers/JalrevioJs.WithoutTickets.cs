/*
 * Wraps a JavaScript module that is imported on first use, calls it to download a file from a URL,
 * and disposes of it with the helper.
 */
using Microsoft.JSInterop;

namespace JALREVIO.Client.Helpers;

public class JalrevioJs : IAsyncDisposable
{
	private readonly Lazy<Task<IJSObjectReference>> moduleTask;

	private IJSObjectReference? module;
	public JalrevioJs(IJSRuntime jsRuntime)
	{
		moduleTask = new (() => jsRuntime.InvokeAsync<IJSObjectReference>("import", "./js/kipvjsinterop.js").AsTask());
	}

	public async ValueTask TriggerFileDownloadAsync(string fileName, string url)
	{
		module ??= await moduleTask.Value;
		await module.InvokeVoidAsync("triggerFileDownloadFromUrl", fileName, url);
	}

	public async ValueTask DisposeAsync()
	{
		// Disposal is skipped when no call ever started the import, so disposing never triggers
		// one.
		if (moduleTask.IsValueCreated)
		{
			var m = await moduleTask.Value;
			await m.DisposeAsync();
		}
	}
}
