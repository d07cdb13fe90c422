/*
 * Extends the blob message profile with the compressed size, compression type, file type and
 * checksum. All are required, so a null string field makes serialization throw.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata.BlobStorage;

[ExcludeFromCodeCoverage]
public class FileMessageProfile : BlobStorageMessageProfile
{
    [JsonProperty("CSB", Required = Required.Always)]
    public long CompressedSizeBytes { get; set; }

    [JsonProperty("CTY", Required = Required.Always)]
    public string CompressionType { get; set; }

    [JsonProperty("FTY", Required = Required.Always)]
    public string FileType { get; set; }

    [JsonProperty("CHK", Required = Required.Always)]
    public string Checksum { get; set; }
}
