/*
 * Tests the disable periods kept by the shared CachePolicy.Instance: periods added for a schema
 * with or without an application id, the period that stops all transmission, and periods stored in
 * the "DisableTXConfigv1" entry of Store, which a new TransmissionConfigProxy reloads. The
 * singleton outlives each test, so every test uses its own schema ids (6000s and 6100s). Any
 * period that would block the other tests is lifted again.
 */
using System.Reflection;
using Microsoft.Extensions.Caching.Memory;
using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using Torritix.Astra.Sdk.Transmitter.Common.MessageClient;
using static Torritix.Astra.Sdk.Transmitter.Common.Tests.TestSupport;

namespace Torritix.Astra.Sdk.Transmitter.Common.Tests;

public class CachePolicyTests
{
    [Fact]
    public void DisablePeriods_AreFoundForTheirSchemaApplicationOrService()
    {
        CachePolicy.Instance.AddDisableApiToMemoryCache($"6000/{AppId}", 5);
        // With no application after the schema id, the test expects the period to hold for any
        // application of schema 6001.
        CachePolicy.Instance.AddDisableApiToMemoryCache("6001", 7);

        Assert.Equal(5, CachePolicy.Instance.GetDisableApiConfiguration("6000", AppId).DisableNextAPICallDurationInMin);
        // The "6000/AppId" key matches that application only, so another application id finds
        // nothing.
        Assert.Null(CachePolicy.Instance.GetDisableApiConfiguration("6000", "other-app"));
        Assert.Equal(7, CachePolicy.Instance.GetDisableApiConfiguration("6001", AppId).DisableNextAPICallDurationInMin);

        CachePolicy.Instance.AddDisableTransmissionConfigCtrlToMemoryCache(1);
        Assert.Equal(1, CachePolicy.Instance.GetCachedTransmissionCtrlConfigInfo().DisableTransmissionDurationInMinutes);
        // The period is lifted again, so that the other tests reach the configuration service.
        var memoryCache = (IMemoryCache)typeof(CachePolicy).GetProperty("MemoryCache", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
        // Removing the entry directly makes the later Get return null; the reflection above
        // reaches the private static MemoryCache property that holds it.
        memoryCache.Remove(Constant.ControlTransmissionConfigurationKey);
        Assert.Null(CachePolicy.Instance.GetCachedTransmissionCtrlConfigInfo());
    }

    [Fact]
    public async Task DisablePeriod_IsReloadedAfterARestartAndDroppedOnExpiry()
    {
        // Store holds a JSON array of Id and ExpiryDateTime pairs in round-trip "o" format. Entry
        // 6100 expires two seconds from now, and 6101 expired a minute ago.
        Store["DisableTXConfigv1"] = $"[{{\"Id\":\"6100/{AppId}\",\"ExpiryDateTime\":\"{DateTime.Now.AddSeconds(2):o}\"}}," +
            $"{{\"Id\":\"6101/{AppId}\",\"ExpiryDateTime\":\"{DateTime.Now.AddMinutes(-1):o}\"}}]";

        // Building a proxy is what reloads the stored periods. The already expired 6101 is
        // expected to be left out.
        _ = new TransmissionConfigProxy();

        Assert.NotNull(CachePolicy.Instance.GetDisableApiConfiguration("6100", AppId));
        Assert.Null(CachePolicy.Instance.GetDisableApiConfiguration("6101", AppId));

        // Polls at most 50 times with 200 ms waits, about 10 seconds in all. The loop stops as
        // soon as expiry has taken 6100 out of Store.
        for (var wait = 0; wait < 50 && Store["DisableTXConfigv1"].Contains("6100/"); wait++)
        {
            await Task.Delay(200);
        }
        Assert.Null(CachePolicy.Instance.GetDisableApiConfiguration("6100", AppId));
        Assert.DoesNotContain("6100/", Store["DisableTXConfigv1"]);
    }

    [Fact]
    public async Task DisablePeriod_StaysStoredWhenItIsLoadedAgain()
    {
        Store["DisableTXConfigv1"] = $"[{{\"Id\":\"6102/{AppId}\",\"ExpiryDateTime\":\"{DateTime.Now.AddMinutes(10):o}\"}}]";

        _ = new TransmissionConfigProxy();
        // The second load replaces the cached entry for 6102; the test expects the replacement to
        // keep the persisted period.
        _ = new TransmissionConfigProxy();
        // A replaced entry's eviction callback runs on the thread pool and would drop the stored period.
        await Task.Delay(500);

        Assert.Contains($"6102/{AppId}", Store["DisableTXConfigv1"]);
        Assert.NotNull(CachePolicy.Instance.GetDisableApiConfiguration("6102", AppId));
    }
}
