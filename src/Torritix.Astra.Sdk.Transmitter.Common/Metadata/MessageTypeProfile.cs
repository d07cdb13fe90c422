/*
 * Classifies a message by schema id and version, data classification, ingestion kind and priority.
 * All are required integers, so they are always written, as 0 if never set. The builders shown fix
 * HeaderSchemaVersion at 1.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata;

[ExcludeFromCodeCoverage]
public class MessageTypeProfile
{
    [JsonProperty("SID", Required = Required.Always)]
    public int SchemaId { get; set; }

    [JsonProperty("SV", Required = Required.Always)]
    public int SchemaVersion { get; set; }

    [JsonProperty("DTC", Required = Required.Always)]
    public int DataTypeClassification { get; set; }

    [JsonProperty("IGT", Required = Required.Always)]
    public int IngestionType { get; set; }

    [JsonProperty("PR", Required = Required.Always)]
    public int Priority { get; set; }

    [JsonProperty("HSV", Required = Required.Always)]
    public int HeaderSchemaVersion { get; set; }
}
