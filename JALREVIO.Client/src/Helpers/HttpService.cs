/*
 * Sends JSON requests to the API through one of two clients: the injected HttpClient for normal
 * calls, or the HttpClient held by AnonHttpClient for the methods marked Anon. Each PUT and POST
 * body is serialized with the shared options and gzip-compressed by CreateCompressedJson. POSTs
 * are built by CreatePostRequest, so each carries a fresh Idempotency-Key. Responses go through
 * EnsureSuccessStatusCodeAsync and then, where a result type is asked for, through Deserialize.
 * The result is wrapped in HttpResponseWrapper together with the raw response.
 */
using System.IO.Compression;
using System.Text.Json;

namespace JALREVIO.Client.Helpers;

public interface IHttpService
{
    Task<HttpResponseWrapper<object>> Delete(string url);
    Task<HttpResponseWrapper<TResult>> Get<TResult>(string url);
    Task<HttpResponseWrapper<TResult>> GetAnon<TResult>(string url);
    Task<Stream> GetAnonStream(string url);
    Task<Stream> GetStream(string url);
    Task<HttpResponseWrapper<object>> Post<T>(string url, T data);
    Task<HttpResponseWrapper<TResult>> Post<T, TResult>(string url, T data);
    Task<HttpResponseWrapper<TResult>> PostAnon<T, TResult>(string url, T data);
    Task<HttpResponseWrapper<object>> Put<T>(string url, T data);
    Task<HttpResponseWrapper<TResult>> Put<T, TResult>(string url, T data);
    Task<HttpResponseWrapper<T>> PostFile<T>(string url, MultipartFormDataContent content);
}

public class HttpService : IHttpService
{
    private readonly HttpClient _httpClient;
    private readonly AnonHttpClient _anonHttpClient;
    /// <summary>
    /// Preserve makes the serializer write $id/$ref metadata and resolve it when reading, so object
    /// graphs with cycles survive a round trip. The server must read and write the same format, and
    /// these options are used in both directions here.
    /// </summary>
    private readonly JsonSerializerOptions _defaultSerializerOptions;


    public HttpService(HttpClient httpClient, AnonHttpClient anonHttpClient)
    {
        _httpClient = httpClient;
        _anonHttpClient = anonHttpClient;
        _defaultSerializerOptions = new JsonSerializerOptions()
        {
            ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.Preserve
        };
    }

    public async Task<HttpResponseWrapper<TResult>> Get<TResult>(string url)
    {
        var response = await _httpClient.GetAsync(url);
        await response.EnsureSuccessStatusCodeAsync();
        // The success flag is passed as a literal true here, whereas the methods without a result
        // type pass response.IsSuccessStatusCode.
        return new HttpResponseWrapper<TResult>(await Deserialize<TResult>(response, _defaultSerializerOptions), true, response);
    }

    public async Task<HttpResponseWrapper<TResult>> GetAnon<TResult>(string url)
    {
        var response = await _anonHttpClient.HttpClient.GetAsync(url);
        await response.EnsureSuccessStatusCodeAsync();
        return new HttpResponseWrapper<TResult>(await Deserialize<TResult>(response, _defaultSerializerOptions), true, response);
    }

    public async Task<Stream> GetAnonStream(string url)
    {
        // GetStreamAsync does its own status check and throws HttpRequestException on a
        // non-success code, so EnsureSuccessStatusCodeAsync is not involved. The caller owns the
        // returned stream and must dispose it.
        return await _anonHttpClient.HttpClient.GetStreamAsync(url);
    }

    public async Task<Stream> GetStream(string url)
    {
        return await _httpClient.GetStreamAsync(url);
    }

    public async Task<HttpResponseWrapper<object>> Put<T>(string url, T data)
    {
        // PUTs are sent with PutAsync directly, so unlike the POST methods they carry no
        // Idempotency-Key header.
        var jsonBytes = CreateCompressedJson(data);
        var responseHttp = await _httpClient.PutAsync(url, jsonBytes);
        await responseHttp.EnsureSuccessStatusCodeAsync();
        return new HttpResponseWrapper<object>(null, responseHttp.IsSuccessStatusCode, responseHttp);
    }

    public async Task<HttpResponseWrapper<TResult>> Put<T, TResult>(string url, T data)
    {
        var jsonBytes = CreateCompressedJson(data);
        var responseHttp = await _httpClient.PutAsync(url, jsonBytes);
        await responseHttp.EnsureSuccessStatusCodeAsync();
        return new HttpResponseWrapper<TResult>(await Deserialize<TResult>(responseHttp, _defaultSerializerOptions), true, responseHttp);
    }

    public async Task<HttpResponseWrapper<object>> Post<T>(string url, T data)
    {
        var jsonBytes = CreateCompressedJson(data);
        // Disposing the request also disposes its content, so the compressed body is released once
        // the method returns.
        using var request = CreatePostRequest(url, jsonBytes);
        var responseHttp = await _httpClient.SendAsync(request);
        await responseHttp.EnsureSuccessStatusCodeAsync();
        return new HttpResponseWrapper<object>(null, responseHttp.IsSuccessStatusCode, responseHttp);
    }

    public async Task<HttpResponseWrapper<TResult>> Post<T, TResult>(string url, T data)
    {
        var jsonBytes = CreateCompressedJson(data);
        using var request = CreatePostRequest(url, jsonBytes);
        var responseHttp = await _httpClient.SendAsync(request);
        await responseHttp.EnsureSuccessStatusCodeAsync();
        return new HttpResponseWrapper<TResult>(await Deserialize<TResult>(responseHttp, _defaultSerializerOptions), true, responseHttp);
    }

    public async Task<HttpResponseWrapper<TResult>> PostAnon<T, TResult>(string url, T data)
    {
        var jsonBytes = CreateCompressedJson(data);
        using var request = CreatePostRequest(url, jsonBytes);
        // This uses the anonymous client, the same one used by GetAnon.
        var responseHttp = await _anonHttpClient.HttpClient.SendAsync(request);
        await responseHttp.EnsureSuccessStatusCodeAsync();
        return new HttpResponseWrapper<TResult>(await Deserialize<TResult>(responseHttp, _defaultSerializerOptions), true, responseHttp);
    }

    public async Task<HttpResponseWrapper<object>> Delete(string url)
    {
        var response = await _httpClient.DeleteAsync(url);
        await response.EnsureSuccessStatusCodeAsync();
        return new HttpResponseWrapper<object>(null, response.IsSuccessStatusCode, response);
    }

    public async Task<HttpResponseWrapper<T>> PostFile<T>(string url, MultipartFormDataContent content)
    {
        // The caller's multipart content becomes the request content and is disposed together with
        // the request when this method returns, so it cannot be sent again.
        using var request = CreatePostRequest(url, content);
        var response = await _httpClient.SendAsync(request);
        await response.EnsureSuccessStatusCodeAsync();
        return new HttpResponseWrapper<T>(await Deserialize<T>(response, _defaultSerializerOptions), true, response);
    }

    private ByteArrayContent CreateCompressedJson<T>(T data) {
        var jsonBytes = JsonSerializer.SerializeToUtf8Bytes(data, _defaultSerializerOptions);

        using var outStream = new MemoryStream();
        // leaveOpen is true, so disposing the GZipStream leaves outStream readable; that disposal
        // is what writes the remaining compressed data and the gzip trailer. ToArray must
        // therefore come after this block, or the payload would be cut short.
        using (var gzipStream = new GZipStream(outStream, CompressionLevel.Fastest, true))
        {
            gzipStream.Write(jsonBytes, 0, jsonBytes.Length);
        }
        // These headers mark the body as UTF-8 JSON wrapped in gzip, so the receiving side has to
        // decompress request bodies before parsing them.
        return new ByteArrayContent(outStream.ToArray())
        {
            Headers = 
            {
                ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json")
                {
                    CharSet = "utf-8",
                },
                ContentEncoding = { "gzip" },
            },
        };
    }

    private static HttpRequestMessage CreatePostRequest(string url, HttpContent content)
    {
        // A new GUID is made per call, so each request gets its own key, and calling again with
        // the same data sends a different key.
        var idempotencyKey = Guid.NewGuid().ToString();
        return new HttpRequestMessage(HttpMethod.Post, url)
        {
            Content = content,
            Headers =
            {
                { "Idempotency-Key", idempotencyKey },
            },
        };
    }

    public static async Task<T> Deserialize<T>(HttpResponseMessage response, JsonSerializerOptions options)
    {
        try
        {
            // The whole body is read into a string first. An empty body makes JsonSerializer throw
            // JsonException, and a literal JSON null yields default(T). The catch rethrows the
            // exception unchanged.
            var enumString = await response.Content.ReadAsStringAsync();
            return JsonSerializer.Deserialize<T>(enumString, options);
        }
        catch (Exception)
        {
            throw;
        }
    }
}
