using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Text;
using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using Torritix.Astra.Sdk.Transmitter.Common.Metadata;

// The library's singletons and static hooks are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torritix.Astra.Sdk.Transmitter.Common.Tests;

/// <summary>
/// The caller's part that the tests play: the persistent store, the log folder and the profiles.
/// </summary>
internal static class TestSupport
{
    /// <summary>
    /// The first segment of this id shows in log lines, as "Sou_aaaaaaaa".
    /// </summary>
    public const string AppId = "aaaaaaaa-0000-4000-8000-000000000001";

    /// <summary>
    /// Static and shared by all tests through the storage hooks; tests run one at a time, so state
    /// carries from one to the next.
    /// </summary>
    public static readonly ConcurrentDictionary<string, string> Store = new();

    public static string LogFile { get; private set; }

    /// <summary>
    /// Runs before any test, so the storage hooks and logger are set before the first library call.
    /// </summary>
    [ModuleInitializer]
    internal static void Initialize()
    {
        // A missing key reads as null.
        DataPersistentStorageSubscriber.GetCache = key => Store.TryGetValue(key, out var value) ? value : null;
        DataPersistentStorageSubscriber.OnCacheModification = (key, value) => Store[key] = value;

        var folder = Directory.CreateTempSubdirectory("astra-tests").FullName;
        // LogLevel All lets Info lines reach the file for the log tests.
        SDKLogger.ConfigureLogger(new ClientConfiguration
        {
            FolderPath = folder,
            SDKLogConfig = new SDKLogConfiguration { LogLevel = SDKLogLevel.All }
        });
        // The logger writes under its own subfolder, in a file named after SDKLogFileName.
        LogFile = Path.Combine(folder, SDKLogger.ASTRA_TRANSMISSION_LOG_FOLDER, ClientConfiguration.SDKLogFileName + ".log");
    }

    /// <summary>
    /// Makes the store the caller's store and loads a schema configuration as a restart loads the stored one.
    /// </summary>
    public static void LoadConfiguration(string schemaConfiguration)
    {
        // expdt one hour ahead keeps the loaded entry valid for the test; the doubled braces are
        // literal braces in the interpolated string.
        Store["TXConfigurationv1"] = $"{{\"cnfgrpkey\":\"grp\",\"enab\":true,\"transcnf\":{{\"ctm\":60,\"rulekey\":\"rk\",\"enab\":true," +
            $"\"schmcnf\":{schemaConfiguration},\"expdt\":\"{DateTime.Now.AddHours(1):o}\"}}}}";
        TransmissionConfigCacheHelper.LoadTransmissionCacheConfig();
    }

    /// <summary>
    /// Drops a token that another test left in the cache: an entry that expires at once replaces it.
    /// </summary>
    public static void DropCachedToken() => CachePolicy.Instance.AddTokenToMemoryCache(string.Empty, 0);

    public static string ReadLog()
    {
        // FileShare.ReadWrite is needed because the logger still holds the file open for writing.
        using var stream = new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        return new StreamReader(stream).ReadToEnd();
    }

    /// <summary>
    /// An unsigned JWT that expires after the given time.
    /// </summary>
    public static string Jwt(TimeSpan expiresIn)
    {
        // Base64url form: no "=" padding, with "+" turned into "-" and "/" into "_".
        static string Encode(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        // alg "none" with an empty signature after the final dot; the payload carries only exp.
        return Encode("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + Encode($"{{\"exp\":{DateTimeOffset.UtcNow.Add(expiresIn).ToUnixTimeSeconds()}}}") + ".";
    }

    public static ApplicationProfile App(string appId = AppId) => new() { SourceAgent = "SourceApp", SourceVersion = "1.0", ApplicationId = appId };

    public static DeviceProfile Device() => new()
    {
        ServiceTag = "ST123",
        Manufacturer = "Torritix",
        Model = "T1",
        DeviceActiveID = "daid",
        OsProfile = new OsProfile { GeoId = 244, OsVersion = "10", ReleaseId = "22H2", OsLanguage = "en", OobeDate = "2026-01-01" }
    };

    /// <summary>
    /// The tests read these values back, e.g. TelemetryID "tid-1" as TID in the log.
    /// </summary>
    public static EventProfile Event() => new() { CollectingAgent = "Collector", CollectingVersion = "2.0", TelemetryID = "tid-1", EventDateTime = "2026-12-11T00:00:00Z" };

    public static ClientConfiguration Configuration(string serverUrl = "https://agent.example/") => new() { ServerURL = serverUrl, FolderPath = Path.GetTempPath(), DeviceProfile = Device() };
}
