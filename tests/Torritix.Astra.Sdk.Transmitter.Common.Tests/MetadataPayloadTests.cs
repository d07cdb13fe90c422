/*
 * Checks the JSON envelopes built by EventHubMetadata, BlobStorageMetadata and FileMetadata: the
 * payload under PL, the profiles under MData, and the IGT number each form carries. It also checks
 * that missing fields are refused, and the exception form used when an UploadResult failed. The
 * expected IGT values are 2 for events, 1 for a stored blob, 4 for a file and 3 for a failed blob
 * or file upload.
 */
using Newtonsoft.Json.Linq;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Exceptions;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using Torritix.Astra.Sdk.Transmitter.Common.Metadata.BlobStorage;
using Torritix.Astra.Sdk.Transmitter.Common.Metadata.EventHub;
using static Torritix.Astra.Sdk.Transmitter.Common.Tests.TestSupport;

namespace Torritix.Astra.Sdk.Transmitter.Common.Tests;

public class MetadataPayloadTests
{
    /// <summary>
    /// Checksum, compressed and original sizes are expected back as CHK, CSB and OSB.
    /// </summary>
    private static FileUploadMessage FileMessage() => new() { SchemaId = 1000, OriginalByteSize = 300, CompressedByteSize = 120, Checksum = "abc", CompressionType = "gzip", FileType = "ZIP" };

    private static Message Message() => new() { SchemaId = 1000, SchemaVersion = 1, Priority = 3, Payload = JObject.Parse("{\"key\":\"value\"}") };

    [Fact]
    public void EventEnvelope_CarriesPayloadAndProfiles()
    {
        var eventId = Guid.NewGuid();
        var json = JObject.Parse(new EventHubMetadata().GetMetaData(App(), Device(), Event(), Message(), 15, eventId));

        Assert.Equal("value", json["PL"]!["key"]!.ToString());
        Assert.Equal(2, (int)json["MData"]!["MsgTypeProfile"]!["IGT"]!);
        Assert.Equal(eventId.ToString(), json["MData"]!["MsgProfile"]!["EvId"]!.ToString());
        Assert.Equal(ApplictionHelper.SDKAppVersion, json["MData"]!["EventProfile"]!["TV"]!.ToString());
        Assert.Equal("ST123", json["MData"]!["DevProfile"]!["ST"]!.ToString());
    }

    [Fact]
    public void EventEnvelope_RefusesMissingOrEmptyFields()
    {
        var device = Device();
        device.ServiceTag = "";
        var eventProfile = Event();
        eventProfile.TelemetryID = null;

        var refused = Assert.Throws<PreconditionException>(() => new EventHubMetadata().GetMetaData(App(), device, eventProfile, Message(), 15, Guid.NewGuid()));
        // All missing fields are reported together in one message, in braces and comma separated:
        // the empty ServiceTag as ST and the null TelemetryID.
        Assert.Contains("{Required ST property is either missing, null or empty.,Required TelemetryID property is either missing, null or empty.}", refused.Message);

        var empty = Assert.Throws<PreconditionException>(() => new EventHubMetadata().GetMetaData(App(), Device(), Event(), new Message(), 15, Guid.NewGuid()));
        // A Message without Payload gets its own message.
        Assert.Equal("Payload message can not be empty.", empty.Message);
    }

    [Fact]
    public void BlobAndFileEnvelopes_TakeTheSuccessForm()
    {
        var result = new UploadResult { Success = true, EUID = Guid.NewGuid() };

        var blob = JObject.Parse(new BlobStorageMetadata().GetMetaData(App(), Device(), Event(), 12.5, 100, Message(), result));
        Assert.Equal("value", blob["PL"]!["key"]!.ToString());
        Assert.Equal(1, (int)blob["MData"]!["MsgTypeProfile"]!["IGT"]!);
        Assert.Equal("12.5", blob["MData"]!["MsgProfile"]!["DUTM"]!.ToString());

        var file = JObject.Parse(new FileMetadata().GetMetaData(App(), Device(), Event(), 12.5, 100, FileMessage(), "blob/path/file.zip", result));
        // For a file, PL is the blob path string itself, not the message payload.
        Assert.Equal("blob/path/file.zip", file["PL"]!.ToString());
        Assert.Equal(4, (int)file["MData"]!["MsgTypeProfile"]!["IGT"]!);
        Assert.Equal(("abc", 120, 300), (file["MData"]!["MsgProfile"]!["CHK"]!.ToString(), (int)file["MData"]!["MsgProfile"]!["CSB"]!, (int)file["MData"]!["MsgProfile"]!["OSB"]!));
    }

    [Fact]
    public void FailedUpload_BecomesAnExceptionEnvelopeWithoutSecrets()
    {
        var result = new UploadResult
        {
            EUID = Guid.NewGuid(),
            Exception = new Exception("BlobPath: https://account.example/container/file.zip?sv=1&sig=SECRET, Exception: Timeout, FileName: file.zip, FileSizeInBytes: 300, Retries: 2")
        };

        var blob = JObject.Parse(new BlobStorageMetadata().GetMetaData(App(), Device(), Event(), 0, 100, Message(), result));
        // The exception text is split into FN, FS, BP, RTY and EX, and the sig value of the blob
        // path is replaced by "***".
        Assert.Equal("{FN:file.zip,FS:300,BP:https://account.example/container/file.zip?sv=1&sig=***,RTY:2,EX:Timeout}", blob["PL"]!["Value"]!.ToString());
        Assert.Equal(3, (int)blob["MData"]!["MsgTypeProfile"]!["IGT"]!);

        // Fields that the message lacks stay empty; a repeated one keeps its last value.
        result.Exception = new Exception("Upload failed, Retries: 2, Retries: 3");
        var partial = JObject.Parse(new BlobStorageMetadata().GetMetaData(App(), Device(), Event(), 0, 100, Message(), result));
        Assert.Equal("{FN:null,FS:null,BP:null,RTY:3,EX:null}", partial["PL"]!["Value"]!.ToString());

        result.Exception = new Exception("Upload refused");
        var file = JObject.Parse(new FileMetadata().GetMetaData(App(), Device(), Event(), 0, 100, FileMessage(), "path", result));
        // For a file, the exception text is kept as it is in PL.Value.
        Assert.Equal("Upload refused", file["PL"]!["Value"]!.ToString());
        Assert.Equal(3, (int)file["MData"]!["MsgTypeProfile"]!["IGT"]!);
    }
}
