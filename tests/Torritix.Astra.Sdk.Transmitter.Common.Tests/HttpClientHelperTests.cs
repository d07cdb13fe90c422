/*
 * Checks HttpClientHelper's request headers, built from the message, the profiles and the loaded
 * configuration. It also checks its token cache, its URL check, and the shared default client with
 * its proxy and timeout.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using static Torritix.Astra.Sdk.Transmitter.Common.Tests.TestSupport;

namespace Torritix.Astra.Sdk.Transmitter.Common.Tests;

public class HttpClientHelperTests
{
    [Fact]
    public void Headers_CarryTokenProfilesAndConfiguredAppMetadata()
    {
        DropCachedToken();
        // Schema 1000's "ahead" names the app metadata key that goes out as a header, so X-Tenant
        // is sent and X-Other is not.
        LoadConfiguration("""{"schms":[{"id":1000,"ahead":"X-Tenant"}]}""");
        var token = Jwt(TimeSpan.FromMinutes(10));
        var app = App();
        app.AppMetadata = new() { ["X-Tenant"] = "t1", ["X-Other"] = "o1" };
        var request = new HttpRequestMessage(HttpMethod.Post, "https://intake.example/");

        HttpClientHelper.UpdateClientWithHeaders(request, null, Configuration(), new Message { SchemaId = 1000, SchemaVersion = 2, Token = token }, app, Event(), "cid-1");

        Assert.Equal("Bearer " + token, request.Headers.Authorization!.ToString());
        Assert.Equal(("1000", "2", "cid-1", AppId, "t1"), (request.Headers.GetValues("sid").Single(), request.Headers.GetValues("svid").Single(),
            request.Headers.GetValues("Correlation-ID").Single(), request.Headers.GetValues("AppId").Single(), request.Headers.GetValues("X-Tenant").Single()));
        Assert.False(request.Headers.Contains("X-Other"));
        // An empty token is refused with ArgumentException.
        Assert.Throws<ArgumentException>(() => HttpClientHelper.AddAuthorizationToken(new HttpRequestMessage(), ""));

        Assert.True(HttpClientHelper.IsValidUrl("https://agent.example/"));
        Assert.False(HttpClientHelper.IsValidUrl("agent.example"));
    }

    [Fact]
    public void Token_IsCachedForLaterCallsWithinItsLifetime()
    {
        DropCachedToken();
        // After a one-hour token is cached, GetCachedToken is still expected to return the new
        // token it is given.
        HttpClientHelper.CacheToken(Jwt(TimeSpan.FromHours(1)));
        Assert.Equal("new-token", HttpClientHelper.GetCachedToken("new-token"));

        var token = Jwt(TimeSpan.FromMinutes(10));
        // A ten-minute token cached with its "Bearer " prefix is returned in place of the new one,
        // with the prefix removed.
        HttpClientHelper.CacheToken("Bearer " + token);
        Assert.Equal(token, HttpClientHelper.GetCachedToken("new-token"));
    }

    [Fact]
    public async Task DefaultClient_SendsThroughTheUsersProxy()
    {
        // Port 0 lets the system pick a free port. The listener acts as the proxy and reads the
        // first request line.
        var proxy = new TcpListener(IPAddress.Loopback, 0);
        proxy.Start();
        var configuration = Configuration();
        configuration.Timeout = 10;
        configuration.UserProxy = new ProxySettings { ProxyUri = new Uri($"http://127.0.0.1:{((IPEndPoint)proxy.LocalEndpoint).Port}") };

        var client = HttpClientHelper.GetDefaultHttpClient(configuration, "http://through-proxy.example/");
        // A second URL on the same host is expected to get back the very same client.
        Assert.Same(client, HttpClientHelper.GetDefaultHttpClient(configuration, "http://through-proxy.example/other"));
        Assert.Equal(TimeSpan.FromSeconds(10), client.Timeout);

        // Not awaited yet, so the listener can accept the connection. Through a proxy, the request
        // line carries the absolute URL.
        var response = client.GetAsync("http://through-proxy.example/path");
        using (var connection = await proxy.AcceptTcpClientAsync())
        {
            var stream = connection.GetStream();
            var requestLine = new StreamReader(stream).ReadLine();
            // A 204 with "Connection: close" completes the response without a body.
            await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 204 No Content\r\nConnection: close\r\n\r\n"));
            Assert.Equal("GET http://through-proxy.example/path HTTP/1.1", requestLine);
            Assert.Equal(HttpStatusCode.NoContent, (await response).StatusCode);
        }
        proxy.Stop();
    }
}
