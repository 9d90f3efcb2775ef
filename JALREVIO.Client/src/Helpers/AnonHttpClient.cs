namespace JALREVIO.Client.Helpers;

/// <summary>
/// Typed client without the token handler, for calls made before or without signing in.
/// </summary>
public class AnonHttpClient
{
    public AnonHttpClient(HttpClient httpClient)
    {
        HttpClient = httpClient;
    }

    public HttpClient HttpClient { get; }
}
