/*
 * Extends the shared envelope with the required file message profile, written under the same
 * MsgProfile key that blobs use.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata.BlobStorage;

[ExcludeFromCodeCoverage]
public class FileMetadataProfiles : Metadata
{
    [JsonProperty("MsgProfile", Required = Required.Always)]
    public FileMessageProfile FileMessageProfile { get; set; }
}
