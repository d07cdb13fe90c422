/*
 * Checks how DomainUrlConfigurationHelper derives each endpoint from the server URL, how
 * ServiceConfiguration reads its endpoint from the embedded config, and the line format SDKLogger
 * writes.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using static Torritix.Astra.Sdk.Transmitter.Common.Tests.TestSupport;

namespace Torritix.Astra.Sdk.Transmitter.Common.Tests;

public class EndpointAndLoggerTests
{
    [Fact]
    public void Endpoints_FollowTheEnvironmentOfTheServerUrl()
    {
        var urls = DomainUrlConfigurationHelper.Instance;

        // The configuration URL keeps the server host, while every intake URL moves to the intake
        // host.
        urls.SetAbsoluteUri("https://agent.example/");
        Assert.Equal("https://agent.example/transmission/api/v1/configuration", urls.GetTxConfigUrl());
        Assert.Equal("https://intake.example/blobintake/api/v1/payload", urls.GetBlobIntakeUrl());
        Assert.Equal("https://intake.example/ondemandintake/api/v1/payload", urls.GetBlobIntakeOnDemandUrl());
        Assert.Equal("https://intake.example/eventintake/api/v1/payload", urls.GetEventIntakeUrl());

        // A "-stage" host maps the intakes to "intake-uat", and a loopback address maps them to
        // "intake-dev".
        urls.SetAbsoluteUri("https://agent-stage.example/");
        Assert.Equal("https://intake-uat.example/blobintake/api/v1/payload", urls.GetBlobIntakeUrl());
        urls.SetAbsoluteUri("http://127.0.0.1:5000/");
        Assert.Equal("https://intake-dev.example/blobintake/api/v1/payload", urls.GetBlobIntakeUrl());
        Assert.Throws<ArgumentNullException>(() => urls.SetAbsoluteUri(null));
    }

    [Fact]
    public void ServiceEndpoint_IsReadFromTheEmbeddedConfig()
    {
        ServiceConfiguration.ReadServiceEndpoint();

        Assert.Equal("https://agent.example/", ServiceConfiguration.WebSvcEndPoint);
        // DomainName is the endpoint's host, without scheme or trailing slash.
        Assert.Equal("agent.example", ServiceConfiguration.DomainName);
    }

    [Fact]
    public void Logger_WritesInfoAndErrorsWithProcessAndThreadIds()
    {
        SDKLogger.Info("info line for the log test");
        SDKLogger.Error("error line for the log test", new InvalidOperationException("boom"));

        var lines = ReadLog().Split('\n');
        var pid = Environment.ProcessId;
        // Expected form: "[pid] (thread) LEVEL TXSDK : message". Only the pid bracket and the text
        // after the thread id are checked.
        Assert.Contains(lines, line => line.Contains($"[{pid}] (") && line.Contains(") INF TXSDK : info line for the log test"));
        Assert.Contains(lines, line => line.Contains($"[{pid}] (") && line.Contains(") ERR TXSDK : error line for the log test"));
    }
}
