using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Exceptions;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using Torritix.Astra.Sdk.Transmitter.Common.Intake;
using Torritix.Astra.Sdk.Transmitter.Common.MessageClient;
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;
using static Torritix.Astra.Sdk.Transmitter.Common.Tests.TestSupport;

namespace Torritix.Astra.Sdk.Transmitter.Common.Tests;

/// <summary>
/// The jobs that talk HTTP, against stubs/AstraCloud (its configuration is stubs/AstraCloud/transmission-config.json).
/// </summary>
public class CloudServicesTests : IClassFixture<StandIn>
{
    /// <summary>
    /// Uploads for UploadApp are expected on the blob intake route, and those for OnDemandApp on
    /// the on-demand route.
    /// </summary>
    private const string UploadApp = "3f2504e0-4f89-41d3-9a0c-0305e82c3301";
    private const string OnDemandApp = "7c9e6679-7425-40de-944b-e07fc1f90ae7";

    private readonly StandIn _standIn;
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own proxy while the
    /// StandIn fixture is shared.
    /// </summary>
    private readonly TransmissionConfigProxy _proxy = new();

    public CloudServicesTests(StandIn standIn)
    {
        _standIn = standIn;
        DomainUrlConfigurationHelper.Instance.SetAbsoluteUri(standIn.Url);
        // Passing false for disposeHandler keeps the fixture's Route handler usable after this
        // client is gone.
        BlobIntakeProxy.Instance.SetHttpClient(new HttpClient(standIn.Route, false));
    }

    private Task<TransmissionConfigurationRoot> LoadAsync(string serverUrl, string token, bool forceRefresh = false) =>
        _proxy.LoadTransmissionConfigAsync(Configuration(serverUrl), token, new TransmissionConfigRequestBody { ApplicationId = UploadApp }, forceRefresh: forceRefresh);

    [Fact]
    public async Task Configuration_IsFetchedStoredAndThenAnsweredFromTheCache()
    {
        var token = Jwt(TimeSpan.FromHours(1));

        var fetched = await LoadAsync(_standIn.Url, token, forceRefresh: true);
        Assert.False(fetched.ShouldUseCache);
        Assert.Equal(1000, fetched.SchemaConfiguration.SchemaConfigurationPolicies.Single().SchemaId);
        Assert.Contains(fetched.RuleKey, Store["TXConfigurationv1"]);
        Assert.Equal(100, TransmissionConfigurationFactory.Instance.GetUploadCountDailyLimit(1000, UploadApp).UploadCount);

        // Nothing listens on the dead URL, so this answer can only come from the cache.
        var cached = await LoadAsync(StandIn.DeadUrl(), token);
        Assert.True(cached.ShouldUseCache);
        Assert.Equal(fetched.RuleKey, cached.RuleKey);
    }

    [Fact]
    public async Task Configuration_TakesTheUseYourCacheReplyAndSurvivesTheServiceDown()
    {
        // With nothing cached, a "use your cache" reply leaves the cache empty.
        TransmissionConfigCacheHelper.localTransmissionConfigCache = null;
        var nothingCached = new TransmissionConfigInfo { TransmissionConfiguration = new TransmissionConfigurationRoot { ShouldUseCache = true, CacheTimeInMinutes = 60 } };
        Assert.Null(TransmissionConfigCacheHelper.AddOrUpdateTransmissionConfigCache(nothingCached).TransmissionConfiguration);

        var token = Jwt(TimeSpan.FromHours(1));
        var fetched = await LoadAsync(_standIn.Url, token, forceRefresh: true);

        // The cache time passes: the service is asked with the rule key of the configuration in hand.
        CachePolicy.Instance.AddTransmissionConfigToMemoryCache(new TransmissionConfigurationRoot());
        var confirmed = await LoadAsync(_standIn.Url, token);
        Assert.True(confirmed.ShouldUseCache);
        Assert.NotNull(confirmed.SchemaConfiguration);
        Assert.Contains($"Received transmission config having RKey:{fetched.RuleKey} and UseCache:True", ReadLog());

        // While the service is down, even a forced refresh is expected to give back the stored
        // configuration with the same rule key and schema 1000.
        var whileDown = await LoadAsync(StandIn.DeadUrl(), token, forceRefresh: true);
        Assert.Equal(fetched.RuleKey, whileDown.RuleKey);
        Assert.Equal(1000, whileDown.SchemaConfiguration.SchemaConfigurationPolicies.Single().SchemaId);
    }

    [Fact]
    public async Task Configuration_KeepsTheServerClockOffsetOrSignalsAReRegistration()
    {
        // The cached token and SrvOffset are cleared first, so the asserts below see only what
        // this call stores.
        DropCachedToken();
        Store.TryRemove("SrvOffset", out _);

        await LoadAsync(_standIn.Url, Jwt(TimeSpan.FromMinutes(-10)), forceRefresh: true);

        Assert.True(Store.ContainsKey("SrvOffset"));
        Assert.InRange(ServerOffsetCacheHelper.Instance.GetServerOffset()!.Value.TotalSeconds, -5, 5);

        // The stand-in asks the device to register again when it can't read the token.
        await Assert.ThrowsAsync<UnAuthorizedDeviceRegException>(() => LoadAsync(_standIn.Url, "unreadable", forceRefresh: true));
    }

    private static UploadBlobRequest Upload(string appId, string fileName, string content) => new()
    {
        Configuration = Configuration(),
        Message = new Message { SchemaId = 1000, SchemaVersion = 1, Priority = 3, Token = Jwt(TimeSpan.FromHours(1)) },
        AppProfile = App(appId),
        EventProfile = Event(),
        CorrelationId = Guid.NewGuid().ToString(),
        Data = new MemoryStream(Encoding.UTF8.GetBytes(content)),
        FileName = fileName
    };

    [Fact]
    public async Task LargePayload_IsUploadedToTheBlobIntakeOrTheOnDemandRoute()
    {
        await LoadAsync(_standIn.Url, Jwt(TimeSpan.FromHours(1)), forceRefresh: true);

        var result = await BlobIntakeProxy.Instance.UploadLargePayloadToBlobIntakeAsync(Upload(UploadApp, "payload-1.json", "{\"a\":1}"), CancellationToken.None);
        Assert.True(result.IsSuccess);
        Assert.False(result.ForceConfigRefresh);
        Assert.Equal("/blobintake/api/v1/payload", _standIn.Route.LastPath);
        Assert.Equal("{\"a\":1}", File.ReadAllText(Path.Combine(_standIn.UploadFolder, "payload-1.json")));

        Assert.True((await BlobIntakeProxy.Instance.UploadLargePayloadToBlobIntakeAsync(Upload(OnDemandApp, "payload-2.json", "{}"), CancellationToken.None)).IsSuccess);
        Assert.Equal("/ondemandintake/api/v1/payload", _standIn.Route.LastPath);
    }

    [Fact]
    public async Task LargePayload_RefusalsBecomeTypedExceptions()
    {
        var refused = await Assert.ThrowsAsync<InvalidResponseException>(() => BlobIntakeProxy.Instance.UploadLargePayloadToBlobIntakeAsync(Upload(UploadApp, "", "{}"), CancellationToken.None));
        Assert.Equal(("400", "Missing header fname."), (refused.ServicePolicyReturnStatusCode, refused.Message));

        DropCachedToken();
        Store.TryRemove("SrvOffset", out _);
        var expired = Upload(UploadApp, "payload-3.json", "{}");
        expired.Message.Token = Jwt(TimeSpan.FromMinutes(-10));
        // Qualified with Exceptions because System.Net, imported here, has its own
        // HttpRetryException. The expired token must still leave SrvOffset stored.
        await Assert.ThrowsAsync<Exceptions.HttpRetryException>(() => BlobIntakeProxy.Instance.UploadLargePayloadToBlobIntakeAsync(expired, CancellationToken.None));
        Assert.True(Store.ContainsKey("SrvOffset"));
    }

    private static HttpRequestMessage ConfigurationRequest(string serverUrl)
    {
        // serverUrl is joined without a separator, so it has to end with a slash.
        var request = new HttpRequestMessage(HttpMethod.Post, serverUrl + "transmission/api/v1/configuration");
        request.Headers.Add("Authorization", "Bearer " + Jwt(TimeSpan.FromHours(1)));
        return request;
    }

    [Fact]
    public async Task JsonPost_IsSentWithRetries()
    {
        // Two retries with an exponential value of 0 give 0-second delays, as the log line checked
        // at the end shows.
        var retries = new RetryEntities { DisableRetry = false, WaitandRetryMaxRetryCount = 2, WaitandRetryExponentialvalue = 0 };
        var client = HttpClientHelper.GetDefaultHttpClient(Configuration(), _standIn.Url);

        using var response = await client.PostAsJsonAsync(ConfigurationRequest(_standIn.Url), new TransmissionConfigRequestBody(), retries);
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.False((bool)JObject.Parse(await response.Content.ReadAsStringAsync())["transcnf"]!["usecache"]!);

        var deadUrl = StandIn.DeadUrl();
        // Every attempt against the dead URL is refused, and after the second retry the
        // HttpRequestException reaches the caller.
        await Assert.ThrowsAsync<HttpRequestException>(() => client.PostAsJsonAsync(ConfigurationRequest(deadUrl), new TransmissionConfigRequestBody(), retries));
        Assert.Contains("Retry Attempt = 2 after 0 seconds delay due to Connection refused", ReadLog());
    }
}
