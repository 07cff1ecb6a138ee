/*
 * Tests Http.GetAsync against a local HttpListener that echoes each request's raw path plus its
 * X-Test header, answering 404 only for /missing. Cases cover string, byte[] and Stream results, a
 * caller's client, response results and an unsupported type.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ObdaRo;
using Xunit;

public class HttpTests
{
    /// <summary>
    /// HttpListener prefixes must end with a slash, and every test builds its URLs onto this one.
    /// </summary>
    const string Url = "http://127.0.0.1:5071/";

    /// <summary>
    /// Runs once for the class, so all tests share one listener, which is never stopped.
    /// </summary>
    static HttpTests()
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(Url);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                var context = await listener.GetContextAsync();
                var path = context.Request.RawUrl;
                context.Response.StatusCode = path == "/missing" ? 404 : 200;
                // A missing X-Test header concatenates as nothing, so plain requests echo just the
                // path.
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(path + context.Request.Headers["X-Test"]));
                context.Response.Close();
            }
        });
    }

    [Fact]
    public async Task ReturnsBodyWithNewClient()
    {
        Assert.Equal("/a", await Http.GetAsync<string>(Url + "a"));
        Assert.Equal("/a"u8.ToArray(), await Http.GetAsync<byte[]>(Url + "a"));
        Assert.Equal("/a", new StreamReader(await Http.GetAsync<Stream>(Url + "a")).ReadToEnd());
    }

    [Fact]
    public async Task UsesCallersClient()
    {
        var client = new HttpClient { BaseAddress = new Uri(Url) };
        client.DefaultRequestHeaders.Add("X-Test", "b");
        // Relative "a" resolves against BaseAddress to /a, and the default header appends b,
        // giving /ab.
        Assert.Equal("/ab", await Http.GetAsync<string>("a", client));
    }

    [Fact]
    public async Task ReturnsResponseWithoutThrowing()
    {
        using var response = await Http.GetAsync<HttpResponseMessage>(Url + "missing", HttpCompletionOption.ResponseContentRead);
        Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        // ResponseContentRead buffers the body.
        Assert.True((await response.Content.ReadAsStreamAsync()).CanSeek);
        // Asking for string instead of the response makes the 404 throw.
        await Assert.ThrowsAsync<HttpRequestException>(() => Http.GetAsync<string>(Url + "missing"));
    }

    [Fact]
    public async Task OtherTypeThrowsBeforeRequest()
    {
        await Assert.ThrowsAsync<UnreachableException>(() => Http.GetAsync<int>("http://127.0.0.1:1/"));
    }
}
