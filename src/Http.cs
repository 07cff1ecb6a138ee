/*
 * Fetches a URL over HTTP and returns the body as a string, byte array or stream, or returns the
 * whole response, choosing the call from the requested type T.
 */
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace ObdaRo;

public static class Http
{
    /// <summary>
    /// One client shared by every call to the first overload.
    /// </summary>
    static readonly HttpClient httpClient = new();

    public async static Task<T> GetAsync<T>(string requestUri, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseHeadersRead)
    {
        return await GetAsync<T>(requestUri, httpClient, httpCompletionOption);
    }

    public static async Task<T> GetAsync<T>(string requestUri, HttpClient httpClient, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseHeadersRead)
    {
        if (typeof(T) == typeof(string))
        {
            // Casting through object lets the concrete result be returned as the generic T.
            return (T)(object)await httpClient.GetStringAsync(requestUri);
        }
        else if (typeof(T) == typeof(byte[]))
        {
            return (T)(object)await httpClient.GetByteArrayAsync(requestUri);
        }
        else if (typeof(T) == typeof(Stream))
        {
            return (T)(object)await httpClient.GetStreamAsync(requestUri);
        }
        else if (typeof(T) == typeof(HttpResponseMessage))
        {
            // Only this branch uses httpCompletionOption; with the default, the call returns once
            // headers arrive.
            return (T)(object)await httpClient.GetAsync(requestUri, httpCompletionOption);
        }
        else
        {
            // Any other T throws instead of making a request.
            throw new UnreachableException();
        }
    }
}
