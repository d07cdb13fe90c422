/*
 * Builds the JSON record sent for an Event Hub message: a required payload plus a metadata
 * envelope. GetMetaData checks its inputs, copies the message payload and fills the envelope with
 * the supplied profiles and a fresh UTC send time. It then validates the profiles through
 * MetadataFluentValidation and serializes the record compactly. Validation and serialization
 * failures both surface as PreconditionException.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Exceptions;
using Torritix.Astra.Sdk.Transmitter.Common.Validations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata.EventHub;

[ExcludeFromCodeCoverage]
public class EventHubMetadata
{
    [JsonProperty("PL", Required = Required.Always)]
    public JToken Payload { get; set; }

    [JsonProperty("MData", Required = Required.Always)]
    public EventHubMetadataProfiles Metadata { get; set; }
}

public static class EventHubMetadataPayload
{
    /// <summary>
    /// The event id comes from the caller rather than from an upload result, and the ingestion type
    /// is always EVENTHUB.
    /// </summary>
    public static string GetMetaData(
        this EventHubMetadata metadata,
        ApplicationProfile applicationProfile, DeviceProfile deviceProfile,
        EventProfile eventProfile, Message message, int originalSizeBytes, Guid eventId)
    {
        // The payload must be a token with child values, so null, an empty object or array, or a
        // plain JSON value fails this check.
        if (message == null || message.Payload == null || !message.Payload.HasValues)
        {
            throw new PreconditionException("Payload message can not be empty.",
                true);
        }

        if (applicationProfile == null)
        {
            throw new PreconditionException("Application profile can not be empty.",
                true);
        }

        if (deviceProfile == null)
        {
            throw new PreconditionException("Device profile can not be empty.",
                true);
        }

        // metadata is checked after the profiles, so when several inputs are null, the earlier
        // checks decide which message is thrown.
        if (metadata == null)
        {
            throw new PreconditionException("Metadata can not be null.", true);
        }

        // The send time is read here, just before validation and serialization.
        string utctimestamp = DateTime.UtcNow.ToString(
            Constant.TimeUtcFormat, CultureInfo.InvariantCulture);
        metadata.Payload = message.Payload;

        metadata.Metadata =
            new EventHubMetadataProfiles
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
                    IngestionType = (int)IngestionMessageType.IngestionType.EVENTHUB,
                    HeaderSchemaVersion = 1
                },
                EventHubMessageProfile = new EventHubMessageProfile()
                {
                    EventSentUtc = utctimestamp ,
                    OriginalSizeBytes = originalSizeBytes,
                    EventUniqueId = eventId
                }
            };

        try
        {
            // Validation runs inside the try, so a validation failure is rewrapped with the
            // serialization message prefix and has its own message appended.
            MetadataFluentValidation.Validate(metadata.Metadata.EventHubMessageProfile, metadata.Metadata.ApplicationProfile
                , metadata.Metadata.MessageTypeProfile, metadata.Metadata.DeviceProfile, metadata.Metadata.EventProfile);
            
            return JsonConvert.SerializeObject(metadata, Formatting.None);
        }
        catch (Exception ex)
        {
            throw new PreconditionException(
                "Unable to serialize EventHubMetadata for transmission " + ex.Message, true);
        }
    }
}
