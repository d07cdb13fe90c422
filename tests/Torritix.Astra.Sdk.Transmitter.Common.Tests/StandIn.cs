using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Torritix.Astra.Sdk.Transmitter.Common.Tests;

/// <summary>
/// Starts stubs/AstraCloud, the stand-in of the Astra configuration service and blob intake, for the tests that talk HTTP.
/// </summary>
public sealed class StandIn : IDisposable
{
    private readonly Process _process;

    public StandIn()
    {
        Url = $"http://127.0.0.1:{FreePort()}/";
        UploadFolder = Directory.CreateTempSubdirectory("astra-uploads").FullName;

        // tests/<project>/bin/<configuration>/<framework>/ -> stubs/AstraCloud/bin/<configuration>/<framework>/
        var output = new DirectoryInfo(AppContext.BaseDirectory);
        // Five `Parent` steps climb from the framework folder past configuration, bin, project and
        // tests: from `root/tests/P/bin/Debug/<framework>`, they reach `root`.
        var root = output.Parent!.Parent!.Parent!.Parent!.Parent!.FullName;
        var standIn = Path.Combine(root, "stubs", "AstraCloud", "bin", output.Parent.Name, output.Name, "AstraCloud.dll");
        _process = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { standIn, Url, UploadFolder } })!;

        Route = new StandInRoute(new Uri(Url));

        // Polls up to 300 times, 100 ms apart, which is about 30 seconds. The assert fails at once
        // if the process has already exited.
        for (var wait = 0; !IsListening(); wait++)
        {
            Assert.True(wait < 300 && !_process.HasExited, "The stand-in did not start.");
            Thread.Sleep(100);
        }
    }

    public string Url { get; }

    public string UploadFolder { get; }

    public StandInRoute Route { get; }

    /// <summary>
    /// A loopback URL where nothing listens.
    /// </summary>
    public static string DeadUrl() => $"http://127.0.0.1:{FreePort()}/";

    public void Dispose()
    {
        // `true` kills the whole process tree, not just the `dotnet` host.
        _process.Kill(true);
        _process.Dispose();
        Directory.Delete(UploadFolder, true);
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private bool IsListening()
    {
        try
        {
            using var client = new TcpClient();
            // A successful connect only shows that the port accepts TCP, which is what the startup
            // loop waits for.
            client.Connect(new Uri(Url).Host, new Uri(Url).Port);
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }
}

/// <summary>
/// The network's part: sends the intake requests, whose host names the library fixes, to the stand-in.
/// </summary>
public sealed class StandInRoute(Uri standIn) : DelegatingHandler(new SocketsHttpHandler())
{
    public string LastPath { get; private set; }

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        LastPath = request.RequestUri!.AbsolutePath;
        request.RequestUri = new UriBuilder(request.RequestUri) { Scheme = standIn.Scheme, Host = standIn.Host, Port = standIn.Port }.Uri;
        return base.SendAsync(request, cancellationToken);
    }
}
