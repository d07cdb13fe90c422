/*
 * Common per-message fields: a unique event id, the send time as a preformatted string and the
 * original size in bytes, all required.
 */
using System;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata;

[ExcludeFromCodeCoverage]
public class MessageProfile
{
    [JsonProperty("EvId", Required = Required.Always)]
    public Guid EventUniqueId { get; set; }

    [JsonProperty("ES", Required = Required.Always)]
    public string EventSentUtc { get; set; }

    [JsonProperty("OSB", Required = Required.Always)]
    public long OriginalSizeBytes { get; set; }
}
