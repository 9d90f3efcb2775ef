namespace JALREVIO.Client.Helpers;

public static class HttpResponseMessageExtensions
{
    /// <summary>
    /// Like EnsureSuccessStatusCode, but the exception carries the status code and the server's
    /// answer text (or the reason phrase when the body is empty) as its message.
    /// </summary>
    public static async Task EnsureSuccessStatusCodeAsync(this HttpResponseMessage response)
    {
        if (response.IsSuccessStatusCode)
        {
            return;
        }

        var body = await response.Content.ReadAsStringAsync();
        var message = string.IsNullOrWhiteSpace(body) ? response.ReasonPhrase ?? response.StatusCode.ToString() : body;
        throw new HttpRequestException(message, null, response.StatusCode);
    }
}
