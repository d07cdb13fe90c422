/*
 * Shared envelope base for blob, file and Event Hub metadata. It holds the event, message type,
 * device and application profiles plus custom key-value metadata. Each property is written even
 * when null, because NullValueHandling.Include overrides serializer settings, so consumers see
 * every key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata;

[ExcludeFromCodeCoverage]
public class Metadata
{
    [JsonProperty("EventProfile", NullValueHandling = NullValueHandling.Include)]
    public EventProfile EventProfile { get; set; }

    [JsonProperty("MsgTypeProfile", NullValueHandling = NullValueHandling.Include)]
    public MessageTypeProfile MessageTypeProfile { get; set; }

    [JsonProperty("DevProfile", NullValueHandling = NullValueHandling.Include)]
    public DeviceProfile DeviceProfile { get; set; }

    [JsonProperty("AppProfile", NullValueHandling = NullValueHandling.Include)]
    public ApplicationProfile ApplicationProfile { get; set; }

    [JsonProperty("CMD", NullValueHandling = NullValueHandling.Include)]
    public Dictionary<string, string> CustomMetadata { get; set; }
}
