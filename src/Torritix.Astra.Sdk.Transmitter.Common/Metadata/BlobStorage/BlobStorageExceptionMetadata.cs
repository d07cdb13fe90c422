/*
 * Holds the fields parsed from a failed blob upload's exception message, all kept as strings,
 * including the file size and the retry count.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata.BlobStorage;

[ExcludeFromCodeCoverage]
public class BlobStorageExceptionMetadata
{
    [JsonProperty("FN")]
    public string FileName { get; set; }

    [JsonProperty("FS")]
    public string FileSizeInBytes { get; set; }

    [JsonProperty("BP")]
    public string BlobPath { get; set; }

    [JsonProperty("RTY")]
    public string Retries { get; set; }

    [JsonProperty("EX")]
    public string Exception { get; set; }
}
