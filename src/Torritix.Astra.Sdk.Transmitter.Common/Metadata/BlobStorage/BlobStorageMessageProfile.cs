/*
 * Adds the required direct upload time, in milliseconds, to the common message profile; the
 * builders store it as an invariant-culture string.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata.BlobStorage;

[ExcludeFromCodeCoverage]
public class BlobStorageMessageProfile : MessageProfile
{
    [JsonProperty("DUTM", Required = Required.Always)]
    public string DirectUploadTimeInMS { get; set; }
}
