/*
 * Exercises `TransmissioUploadLimitHelper`'s daily counters, kept per schema, application and
 * third argument in the store's `Uploadlimits` entry. Each counter is compared with the schema's
 * `ucdl` limits, failures have their own counter, and a stored date from an earlier day resets the
 * count. Each test uses its own schema id, so counters left by other tests do not interfere.
 */
using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using static Torritix.Astra.Sdk.Transmitter.Common.Tests.TestSupport;

namespace Torritix.Astra.Sdk.Transmitter.Common.Tests;

public class UploadLimitTests
{
    [Fact]
    public void Counts_UploadsAndFailuresAgainstTheDailyLimits()
    {
        // Allows two uploads a day with action 2, and one failure a day with action 1.
        LoadConfiguration("""{"schms":[{"id":3000,"ucdl":{"cnt":2,"qeta":2,"fcnt":1,"fqeta":1}}]}""");

        Assert.Equal((false, 2, 0), TransmissioUploadLimitHelper.UploadLimitExceeded(3000, AppId, 3));
        Assert.Equal(1, TransmissioUploadLimitHelper.IncrementUploadCount(3000, AppId, 3));
        Assert.Equal(2, TransmissioUploadLimitHelper.IncrementUploadCount(3000, AppId, 3));
        // Two increments bring the count to `cnt` 2, so the limit counts as exceeded.
        Assert.Equal((true, 2, 2), TransmissioUploadLimitHelper.UploadLimitExceeded(3000, AppId, 3));
        // A different third argument keeps its own counter, which is still at 0.
        Assert.Equal((false, 2, 0), TransmissioUploadLimitHelper.UploadLimitExceeded(3000, AppId, 4));

        Assert.Equal(1, TransmissioUploadLimitHelper.IncrementFailedUploadCount(3000, AppId, 3));
        Assert.Equal((true, 1, 1), TransmissioUploadLimitHelper.UploadFailedLimitExceeded(3000, AppId, 3));
        // Failure counters use the key `schema:app:arg:fc`. Stored values have the form
        // `count::date`.
        Assert.Contains($"\"3000:{AppId}:3:fc\":\"1::", Store["Uploadlimits"]);
        Assert.Contains($"\"3000:{AppId}:3\":\"2::", Store["Uploadlimits"]);

        // No `retcp` is configured, so the default limit puts the cut between 12 retries (allowed)
        // and 13 (exceeded).
        Assert.Equal((false, 12), TransmissioUploadLimitHelper.RetryAttemptExceeded(new MessageBase { RetryCount = 12 }, 3000, AppId, 3));
        Assert.Equal((true, 13), TransmissioUploadLimitHelper.RetryAttemptExceeded(new MessageBase { RetryCount = 13 }, 3000, AppId, 3));
        // Whatever the other arguments, the delay stays within the 20 to 120 bounds.
        Assert.InRange(TransmissioUploadLimitHelper.GetRetryDelay(20, 120, 12, 6), 20, 120);
    }

    [Fact]
    public void Counts_ResetOnANewDay()
    {
        LoadConfiguration("""{"schms":[{"id":3001,"ucdl":{"cnt":2,"qeta":1}}]}""");
        var yesterday = DateTime.Now.AddDays(-1).ToShortDateString();
        var counts = CachePolicy.Instance.GetCachedUploadLimits() ?? new Dictionary<string, string>();
        // Seeds a count of 5, already over `cnt` 2, but dated yesterday.
        counts[$"3001:{AppId}:3"] = $"5::{yesterday}";
        CachePolicy.Instance.AddUploadLimitsToMemoryCache(counts);

        // The old date makes the count read as 0, not exceeded, despite the stored 5.
        Assert.Equal((false, 1, 0), TransmissioUploadLimitHelper.UploadLimitExceeded(3001, AppId, 3));
        // Counting restarts from 0, so the first increment returns 1.
        Assert.Equal(1, TransmissioUploadLimitHelper.IncrementUploadCount(3001, AppId, 3));
    }

    [Fact]
    public void DailyLimitWithoutAnAction_TakesTheDefaultAction()
    {
        LoadConfiguration("""{"schms":[{"id":3002,"ucdl":{"cnt":1}}]}""");

        // With `qeta` missing, the action defaults to 1.
        Assert.Equal((false, 1, 0), TransmissioUploadLimitHelper.UploadLimitExceeded(3002, AppId, 3));
    }
}
