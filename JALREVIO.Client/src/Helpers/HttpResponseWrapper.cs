namespace JALREVIO.Client.Helpers;

/// <summary>
/// Result of an HttpService call: the deserialized response, the success flag and the raw message.
/// </summary>
public class HttpResponseWrapper<T>
{
    public HttpResponseWrapper(T response, bool success, HttpResponseMessage httpResponseMessage)
    {
        Response = response;
        Success = success;
        HttpResponseMessage = httpResponseMessage;
    }

    public bool Success { get; }
    public T Response { get; }
    public HttpResponseMessage HttpResponseMessage { get; }

    public async Task<string> GetBody()
    {
        return await HttpResponseMessage.Content.ReadAsStringAsync();
    }
}
