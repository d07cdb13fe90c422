/*
 * Extends the shared Metadata envelope with the blob-upload message profile, which must be present
 * under the MsgProfile key.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata.BlobStorage;

[ExcludeFromCodeCoverage]
public class BlobMetadataProfiles : Metadata
{
    [JsonProperty("MsgProfile", Required = Required.Always)]
    public BlobStorageMessageProfile BlobStorageMessageProfile { get; set; }
}
