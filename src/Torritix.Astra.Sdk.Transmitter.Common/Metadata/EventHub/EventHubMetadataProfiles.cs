/*
 * Adds the Event Hub message profile under MsgProfile, which, unlike in the blob and file
 * variants, is optional.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata.EventHub;

[ExcludeFromCodeCoverage]
public class EventHubMetadataProfiles : Metadata
{
    [JsonProperty("MsgProfile")]
    public EventHubMessageProfile EventHubMessageProfile { get; set; }
}
