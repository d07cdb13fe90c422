/*
 * Checks `TransmissionConfigurationFactory` answers against a configuration loaded through
 * `LoadConfiguration`. The first test shows that an application's values override its schema's,
 * schema values override global ones, and defaults fill anything left unset. The second loads an
 * empty configuration and checks defaults that vary with the schema id or application id. Both
 * replace the shared stored configuration, so they depend on the assembly-wide setting that
 * disables parallel runs.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using static Torritix.Astra.Sdk.Transmitter.Common.Tests.TestSupport;

namespace Torritix.Astra.Sdk.Transmitter.Common.Tests;

public class TransmissionConfigurationFactoryTests
{
    /// <summary>
    /// This id is not in the `apps` list, so its answers come from schema or global settings.
    /// </summary>
    private const string OtherApp = "bbbbbbbb-0000-4000-8000-000000000002";

    private static readonly TransmissionConfigurationFactory Factory = TransmissionConfigurationFactory.Instance;

    [Fact]
    public void Answers_ApplicationOverSchemaOverGlobalOverDefaults()
    {
        LoadConfiguration("""
            {"stype":3,"htcpcon":{"mcps":20},"ahead":"GlobalHeader","mtdm":30,
             "schms":[{"id":1000,"stype":4,"ondrenb":true,"ahead":"SchemaHeader","icp":1,
                       "apps":[{"id":"aaaaaaaa-0000-4000-8000-000000000001","stype":5,"ucdl":{"cnt":7,"qeta":2},
                                "retcp":{"mxatm":4,"idmin":10,"mxdmin":30},"dbip":{"mfsb":100}}]}]}
            """);

        // Schema 1000 gives 5 from the app entry. `OtherApp` gets 4 from the schema, and unknown
        // schema 2000 gets the global 3.
        Assert.Equal(5, Factory.GetSerializationType(1000, AppId));
        Assert.Equal(4, Factory.GetSerializationType(1000, OtherApp));
        Assert.Equal(3, Factory.GetSerializationType(2000, AppId));
        // No key in the JSON sets this size, so 980000 is the factory's own default.
        Assert.Equal(980000, Factory.GetMaxEventSizeInBytes(1000, AppId));

        var limit = Factory.GetUploadCountDailyLimit(1000, AppId);
        // `cnt` 7 and `qeta` 2 come from the app entry. The failed count of 200 is a default,
        // since no `fcnt` is given.
        Assert.Equal((7, 2, 200), (limit.UploadCount, limit.QuotaTransmissionActionKey, limit.FailedUploadCount));
        Assert.Equal(50, Factory.GetUploadCountDailyLimit(2000, AppId).UploadCount);

        // `ondrenb` sits on schema 1000, so it applies even to an app not listed there.
        Assert.True(Factory.OnDemandRouteEnabled(1000, OtherApp));
        Assert.False(Factory.OnDemandRouteEnabled(2000, AppId));
        // The schema's `icp` of 1 turns compression on. Schema 2000 falls back to off.
        Assert.True(Factory.IsLargePayloadCompressionEnabled(1000, AppId));
        Assert.False(Factory.IsLargePayloadCompressionEnabled(2000, AppId));

        var tcp = Factory.GetHTTPTcpConnectionpolicy();
        // `mcps` of 20 comes from the global `htcpcon`. The 5-second connect timeout is a default.
        Assert.Equal((20, 5), (tcp.MaxConnectionsPerServerKey, tcp.HttpHandConnectTimeoutInSec));
        Assert.Equal(30, Factory.GetMaxTokenExpDurInMin());
        // Headers are listed schema-level first, then global.
        Assert.Equal(new[] { "SchemaHeader", "GlobalHeader" }, Factory.GetAppMetadataHeaders(1000, OtherApp));

        // The app's `mxatm` of 4 wins. `OtherApp` has no `retcp` and gets 12.
        Assert.Equal(4, Factory.GetMaxRetryAttempts(1000, AppId, 3));
        Assert.Equal(12, Factory.GetMaxRetryAttempts(1000, OtherApp, 3));
        // The app's `idmin` of 10 and `mxdmin` of 30 bound the randomized duration.
        Assert.InRange(Factory.GetRandomizedRetryDurationInMinutes(1000, AppId, 3, 2), 10, 30);

        var blob = Factory.GetBlobIntakePayloadPolicy(1000, AppId);
        // Only `mfsb` of 100 is configured. The file types and batch count of 6 are defaults.
        Assert.Equal((100, "JSON,ZIP,GZ", 6), (blob.MaxFileSizeInBytes, blob.SupportedFileTypes, blob.MaxFileCountPerBatch));
    }

    [Fact]
    public void Defaults_FollowTheSchemaRules()
    {
        LoadConfiguration("{}");

        // With nothing configured, the upload type still differs by schema: 1012 gives 2, and 1000
        // gives 1.
        Assert.Equal(2, Factory.GetUploadTypeID(1012, AppId));
        Assert.Equal(1, Factory.GetUploadTypeID(1000, AppId));

        const string onDemandApp = "0f75f091-c0a2-4880-b76f-b227dce5bc60";
        Assert.True(Factory.OnDemandRouteEnabled(1013, onDemandApp));
        var retry = Factory.GetHttpPollyRetryPolicy(1013, onDemandApp);
        Assert.Equal((true, 1), (retry.HttpRetryEnabled, retry.HttpRetryCount));
        Assert.Contains("SAAppId", Factory.GetAppMetadataHeaders(1013, onDemandApp));
        Assert.Equal(3, Factory.GetSAAppIds(1000, AppId).Length);

        var disable = Factory.GetDisableDurationErrorCodes(1000, AppId);
        Assert.Equal((true, 15), (disable.ShouldDisable, disable.DisableDurationInMinutes));
        // An empty application id is rejected with `ArgumentException` rather than treated as
        // unknown.
        Assert.Throws<ArgumentException>(() => Factory.GetSerializationType(1000, ""));
    }
}
