/*
 * Top-level file-upload record that pairs a JSON payload, such as a file path, with its file
 * metadata envelope.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata.BlobStorage;

[ExcludeFromCodeCoverage]
public class FileMetadata
{
    [JsonProperty("PL")]
    public JToken Payload { get; set; }

    [JsonProperty("MData")]
    public FileMetadataProfiles Metadata { get; set; }
}
