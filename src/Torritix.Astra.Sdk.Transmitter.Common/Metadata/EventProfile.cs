/*
 * Describes the event and the agents that collected and transmitted it. The transmitter agent and
 * version have defaults, and the version is read from ApplictionHelper.SDKAppVersion when the
 * object is created. The collector fields, telemetry id and event time are required; the bundle id
 * and business tag are optional.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata;

[ExcludeFromCodeCoverage]
public class EventProfile
{
    [JsonProperty("TA")]
    public string TransmitterAgent { get; set; } = "DTM Cloud Agent";

    [JsonProperty("TV")]
    public string TransmitterVersion { get; set; } = ApplictionHelper.SDKAppVersion;

    [JsonProperty("CA", Required = Required.Always)]
    public string CollectingAgent { get; set; }

    [JsonProperty("CV", Required = Required.Always)]
    public string CollectingVersion { get; set; }

    [JsonProperty("TID", Required = Required.Always)]
    public string TelemetryID { get; set; }

    [JsonProperty("EDT", Required = Required.Always)]
    public string EventDateTime { get; set; }

    [JsonProperty("BID", Required = Required.Default)]
    public string BundleId { get; set; }

    [JsonProperty("BTG", Required = Required.Default)]
    public string BusinessTag { get; set; }

    /// <summary>
    /// Left out of the JSON when null, whatever the serializer's null setting.
    /// </summary>
    [JsonProperty("REID",
        NullValueHandling = NullValueHandling.Ignore,
        Required = Required.Default)]
    public string RequestId { get; set; }
}
