/*
 * Builds the compact JSON metadata record sent after a blob or file upload, as extension methods
 * on BlobStorageMetadata and FileMetadata. Each public GetMetaData checks its inputs and then
 * branches on the upload result. On success the payload is the message payload or file path; on
 * failure it is a token built from the upload exception message. Both branches fill the envelope
 * through a private profile builder, which stamps the current UTC time and sets the header schema
 * version to 1. The record is then serialized, and any serialization error is rethrown as a
 * PreconditionException.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Exceptions;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using Torritix.Astra.Sdk.Transmitter.Common.Validations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata.BlobStorage;

public static class BlobStorageMetadataPayload
{
    /// <summary>
    /// Assembles the blob metadata envelope. The caller supplies the ingestion type and size, so
    /// one builder serves both the success record and the exception record; the send time is read
    /// when this method runs.
    /// </summary>
    private static BlobMetadataProfiles GetBlobMetadataProfiles(Message message,
        ApplicationProfile applicationProfile,
        DeviceProfile deviceProfile,
        EventProfile eventProfile, double uploadTimeInMS, int originalSizeBytes,
        int ingestionType, Guid eventId)
    {
        // Formatting with the invariant culture keeps the timestamp text independent of the
        // machine's regional settings.
        string utctimestamp = DateTime.UtcNow.ToString(
            Constant.TimeUtcFormat,
            CultureInfo.InvariantCulture);

        return new BlobMetadataProfiles
        {
            CustomMetadata = message.CustomPayloadMetadata,
            ApplicationProfile = applicationProfile,
            DeviceProfile = deviceProfile,
            EventProfile = eventProfile,
            MessageTypeProfile = new MessageTypeProfile
            {
                DataTypeClassification = message.DataClassification,
                Priority = message.Priority,
                SchemaId = message.SchemaId,
                SchemaVersion = message.SchemaVersion,
                IngestionType = ingestionType,
                HeaderSchemaVersion = 1
            },
            BlobStorageMessageProfile = new BlobStorageMessageProfile
            {
                DirectUploadTimeInMS = uploadTimeInMS.ToString(CultureInfo.InvariantCulture),
                EventSentUtc = utctimestamp,
                OriginalSizeBytes = originalSizeBytes,
                EventUniqueId = eventId
            }
        };
    }

    /// <summary>
    /// File counterpart of GetBlobMetadataProfiles, taking the original size as a long. It also
    /// copies the checksum, compressed size, compression type and file type from the message into
    /// the file message profile.
    /// </summary>
    private static FileMetadataProfiles GetFileMetadataProfiles(FileUploadMessage message,
        ApplicationProfile applicationProfile,
        DeviceProfile deviceProfile,
        EventProfile eventProfile, double uploadTimeInMS, long originalSizeBytes,
        int ingestionType, Guid eventId)
    {
        string utctimestamp = DateTime.UtcNow.ToString(
            Constant.TimeUtcFormat,
            CultureInfo.InvariantCulture);

        return new FileMetadataProfiles
        {
            CustomMetadata = message.CustomPayloadMetadata,
            ApplicationProfile = applicationProfile,
            DeviceProfile = deviceProfile,
            EventProfile = eventProfile,
            MessageTypeProfile = new MessageTypeProfile
            {
                DataTypeClassification = message.DataClassification,
                Priority = message.Priority,
                SchemaId = message.SchemaId,
                SchemaVersion = message.SchemaVersion,
                IngestionType = ingestionType,
                HeaderSchemaVersion = 1
            },

            FileMessageProfile = new FileMessageProfile
            {
                DirectUploadTimeInMS = uploadTimeInMS.ToString(CultureInfo.InvariantCulture),
                EventSentUtc = utctimestamp,
                OriginalSizeBytes = originalSizeBytes,
                EventUniqueId = eventId,
                Checksum = message.Checksum,
                CompressedSizeBytes = message.CompressedByteSize,
                CompressionType = message.CompressionType,
                FileType = message.FileType
            }
        };
    }

    /// <summary>
    /// Fills and serializes a FileMetadata record. The checks run in a fixed order, so when several
    /// inputs are null, the first one checked decides the message of the PreconditionException that
    /// is thrown.
    /// </summary>
    public static string GetMetaData(this FileMetadata metadata,
        ApplicationProfile applicationProfile,
        DeviceProfile deviceProfile,
        EventProfile eventProfile, double uploadTimeInMS, int originalSizeBytes,
        FileUploadMessage message, JToken filePath, UploadResult uploadResult = null)

    {
        // Every check runs before the record is written to, so a failed check leaves metadata
        // unchanged.
        if (message == null)
        {
            throw new PreconditionException("Payload can not be empty.",
                true);
        }

        if (applicationProfile == null)
        {
            throw new PreconditionException("ApplicationProfile: Application profile can not be empty.",
                true);
        }

        if (eventProfile == null)
        {
            throw new PreconditionException("Event profile can not be empty.",
                true);
        }

        if (deviceProfile == null)
        {
            throw new PreconditionException("Device profile can not be empty.",
                true);
        }

        // uploadResult defaults to null, so a call that omits it always ends here.
        if (uploadResult == null)
        {
            throw new PreconditionException("Failed to find blob upload result to prepare metadata",
                true);
        }

        // A failed upload still produces a record: the exception text becomes the payload and the
        // ingestion type is EXCEPTION. In both branches the event id comes from the upload result.
        if (!uploadResult.Success)
        {
            metadata.Payload = GetPayloadForFailedBlobUpload(uploadResult);
            // The size is counted in UTF-8 bytes of the token's text, so a character such as é
            // counts as 2.
            int originalSizeInBytes = System.Text.Encoding.UTF8.GetBytes(metadata.Payload.ToString()).Length;
            metadata.Metadata = GetFileMetadataProfiles(message, applicationProfile, deviceProfile,
                eventProfile, uploadTimeInMS, originalSizeInBytes,
                (int)IngestionMessageType.IngestionType.EXCEPTION, uploadResult.EUID);
        }
        else
        {
            // On success the file path token becomes the payload, and the size is taken from
            // message.OriginalByteSize rather than from the originalSizeBytes argument.
            metadata.Payload = filePath;
            metadata.Metadata = GetFileMetadataProfiles(message, applicationProfile, deviceProfile,
                eventProfile, uploadTimeInMS, message.OriginalByteSize,
                (int)IngestionMessageType.IngestionType.FILEUPLOAD, uploadResult.EUID);
        }

        // Wrapping the error gives callers a single exception type, with the serializer's own
        // message appended.
        try
        {
            return JsonConvert.SerializeObject(metadata, Formatting.None);
        }
        catch (Exception ex)
        {
            throw new PreconditionException(
                "Unable to serialize BlobStorageMetadata " + ex.Message, true);
        }
    }

    /// <summary>
    /// Blob counterpart of the file overload. It also requires message.Payload to be a token with
    /// child values, so null, an empty object or array, or a plain JSON value is rejected.
    /// </summary>
    public static string GetMetaData(this BlobStorageMetadata metadata,
        ApplicationProfile applicationProfile,
        DeviceProfile deviceProfile,
        EventProfile eventProfile, double uploadTimeInMS, int originalSizeBytes,
        Message message, UploadResult uploadResult = null)
    {
        if (message == null)
        {
            throw new PreconditionException("Payload can not be empty.",
                true);
        }

        if (message.Payload == null || !message.Payload.HasValues)
        {
            throw new PreconditionException("File key can not be empty.",
                true);
        }

        if (applicationProfile == null)
        {
            throw new PreconditionException("Application profile can not be empty.",
                true);
        }

        if (eventProfile == null)
        {
            throw new PreconditionException("Event profile can not be empty.",
                true);
        }

        if (deviceProfile == null)
        {
            throw new PreconditionException("Device profile can not be empty.",
                true);
        }

        if (uploadResult == null)
        {
            throw new PreconditionException("Failed to find blob upload result to prepare metadata",
                true);
        }

        if (!uploadResult.Success)
        {
            metadata.Payload = GetPayloadForFailedBlobUpload(uploadResult);
            int originalSizeInBytes = System.Text.Encoding.UTF8.GetBytes(metadata.Payload.ToString()).Length;
            metadata.Metadata = GetBlobMetadataProfiles(message, applicationProfile, deviceProfile,
                eventProfile, uploadTimeInMS, originalSizeInBytes,
                (int)IngestionMessageType.IngestionType.EXCEPTION, uploadResult.EUID);
        }
        else
        {
            // On success the message's own payload is forwarded, and the caller's
            // originalSizeBytes is recorded with ingestion type BLOBUPLOAD.
            metadata.Payload = message.Payload;
            metadata.Metadata = GetBlobMetadataProfiles(message, applicationProfile, deviceProfile,
                eventProfile, uploadTimeInMS, originalSizeBytes,
                (int)IngestionMessageType.IngestionType.BLOBUPLOAD, uploadResult.EUID);
        }

        try
        {
            return JsonConvert.SerializeObject(metadata, Formatting.None);
        }
        catch (Exception ex)
        {
            throw new PreconditionException(
                "Unable to serialize BlobStorageMetadata" + ex.Message,
                true);
        }
    }

    /// <summary>
    /// Turns an upload exception into a payload token; uploadResult.Exception must be set. A
    /// message that contains a comma is read as comma-separated "Name: value" parts. Any other
    /// message goes to JsonHelper.MessageUpload as it stands.
    /// </summary>
    private static JToken GetPayloadForFailedBlobUpload(UploadResult uploadResult)
    {
        // Example: "FileName: a.txt, Retries: 3" splits into two parts, giving keys FileName and
        // Retries with values "a.txt" and "3". A value that itself contains a comma is split
        // across two parts.
        string[] exceptionSplit = uploadResult.Exception.Message.Split(',');
        if (exceptionSplit.Length > 1)
        {
            Dictionary<string, object?> exceptionMap = new Dictionary<string, object?>();
            foreach (string str in exceptionSplit)
            {
                string[] splitAttribute = str.Split(": ");
                if (splitAttribute.Length > 1)
                {
                    // Keys are trimmed but values are not, and only the text before any second ":
                    // " is kept. A repeated key keeps its last value, and a part with no ": " is
                    // skipped.
                    exceptionMap[splitAttribute[0].Trim()] = splitAttribute[1];
                }
            }

            // The five known keys are copied in, and any absent key stays null. Line breaks and
            // every double quote are then stripped from the serialized JSON before it is passed to
            // JsonHelper.MessageUpload.
            return JsonHelper.MessageUpload(JsonConvert.SerializeObject(new BlobStorageExceptionMetadata()
            {
                BlobPath = exceptionMap.GetValueOrDefault("BlobPath")?.ToString(),
                Exception = exceptionMap.GetValueOrDefault("Exception")?.ToString(),
                FileName = exceptionMap.GetValueOrDefault("FileName")?.ToString(),
                FileSizeInBytes = exceptionMap.GetValueOrDefault("FileSizeInBytes")?.ToString(),
                Retries = exceptionMap.GetValueOrDefault("Retries")?.ToString()
            }).Replace(Environment.NewLine, string.Empty).Replace("\"", string.Empty));
        }
        else
        {
            return JsonHelper.MessageUpload(uploadResult.Exception.Message);
        }
    }
}
