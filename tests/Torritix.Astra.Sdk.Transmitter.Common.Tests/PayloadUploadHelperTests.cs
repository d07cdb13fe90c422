/*
 * Checks PayloadUploadHelper's per-payload retry counts, kept in Store as "date::count" for the
 * current UTC day, and the action labels used in logs. It also checks the retry entities built
 * from a schema's HTTP retry policy, and the request and response log lines.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using Torritix.Astra.Sdk.Transmitter.Common.Metadata;
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;
using static Torritix.Astra.Sdk.Transmitter.Common.Tests.TestSupport;

namespace Torritix.Astra.Sdk.Transmitter.Common.Tests;

public class PayloadUploadHelperTests
{
    [Fact]
    public void RetryBookkeeping_StopsAfterTheMaximumOfTheDay()
    {
        Store.TryRemove("retry-payload-1", out _);
        // With no entry yet, a retry is allowed.
        Assert.True(PayloadUploadHelper.ShouldRetryToUploadPayload("retry-payload-1", 2));

        // With a maximum of 2, one update gives count 1 and retry is still allowed. The second
        // update gives count 2 and retry is refused.
        PayloadUploadHelper.UpdateRetryCountForPayloadUpload("retry-payload-1", 2);
        Assert.True(PayloadUploadHelper.ShouldRetryToUploadPayload("retry-payload-1", 2));
        PayloadUploadHelper.UpdateRetryCountForPayloadUpload("retry-payload-1", 2);
        Assert.False(PayloadUploadHelper.ShouldRetryToUploadPayload("retry-payload-1", 2));

        // Yesterday's entry with count 5 counts as a new day: retry is allowed, and the next
        // update restarts at 1 under today's date.
        Store["retry-payload-1"] = DateTime.UtcNow.AddDays(-1).ToShortDateString() + "::5";
        Assert.True(PayloadUploadHelper.ShouldRetryToUploadPayload("retry-payload-1", 2));
        PayloadUploadHelper.UpdateRetryCountForPayloadUpload("retry-payload-1", 2);
        Assert.Equal(DateTime.UtcNow.ToShortDateString() + "::1", Store["retry-payload-1"]);

        Assert.Equal("TXAction:Success", PayloadUploadHelper.GetTrasmissionAction(TransmissionActionResult.Success));
        Assert.Equal("TX:DeviceReregister", PayloadUploadHelper.GetTrasmissionAction(TransmissionActionResult.DeviceReregister));
        // PendingQueue gets the same label as retry later.
        Assert.Equal("TXAction:Retry Later", PayloadUploadHelper.GetTrasmissionAction(TransmissionActionResult.PendingQueue));
    }

    [Fact]
    public void RetryEntities_FollowTheHttpRetryPolicy()
    {
        // "httprete" turns retry on, "httpretc" gives the count and "httpretev" the exponential
        // value.
        LoadConfiguration("""{"schms":[{"id":4000,"htpolret":{"httprete":true,"httpretc":3,"httpretev":2}},{"id":4100,"htpolret":{"httprete":true,"httpretc":0,"httpretev":2}}]}""");

        PayloadUploadHelper.GetRetryEntities(4000, AppId, out var enabled);
        Assert.Equal((false, 3, 2), (enabled.DisableRetry, enabled.WaitandRetryMaxRetryCount, enabled.WaitandRetryExponentialvalue));

        // A count of 0 is expected to turn retry off although it is enabled, and schema 5000 is
        // not configured, so retry is off by default.
        PayloadUploadHelper.GetRetryEntities(4100, AppId, out var noCount);
        Assert.True(noCount.DisableRetry);
        PayloadUploadHelper.GetRetryEntities(5000, AppId, out var byDefault);
        Assert.True(byDefault.DisableRetry);
    }

    [Fact]
    public void PayloadMessages_AreLogged()
    {
        var message = new MessageBase { SchemaId = 1000, SchemaVersion = 1, Priority = 3, RetryCount = 2 };
        PayloadUploadHelper.LogPayloadRequestMessage(PayloadType.BLOBUPLOAD, message, Event(), App(), "cid-7");
        PayloadUploadHelper.LogPayloadResponseMessage("BLOBUPLOAD", message, Event(), App(),
            new UploadResult { TransmissionAction = TransmissionActionResult.FailureRetryLater, RetryDurationInMinutes = 30 }, 0, 4);

        var log = ReadLog();
        // RetryCount 2 shows as Retry(2), and RC is schema:version:priority.
        Assert.Contains("Act:Retry(2), Type:BLOBUPLOAD, RC:1000:1:3, App:Sou_aaaaaaaa, CID:cid-7, TID:tid-1", log);
        // FailureRetryLater with 30 minutes shows as "Retry Later(30min)", and the last argument,
        // 4, is logged as DailyFails.
        Assert.Contains("Act:Response, Type:BLOBUPLOAD, Status:Failed, TXAction:Retry Later(30min), RC:1000:1:3, App:Sou_aaaaaaaa, TID:tid-1, ErrType:None, DailyFails:4", log);
    }
}
