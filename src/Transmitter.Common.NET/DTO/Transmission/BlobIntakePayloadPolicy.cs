using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission
{
    /// <summary>
    /// Blob intake payload policy
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class BlobIntakePayloadPolicy
    {
        /// <summary>
        /// Gets or sets a value indicating the maximum file size in bytes
        /// </summary>
        [JsonProperty(Constant.MaxFileSizeInBytesKey)]
        public int? MaxFileSizeInBytes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the comma separated supported file types
        /// </summary>
        [JsonProperty(Constant.SupportedFileTypesKey)]
        public string SupportedFileTypes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the maximum file count per batch
        /// </summary>
        [JsonProperty(Constant.MaxFileCountPerBatch)]
        public int? MaxFileCountPerBatch { get; set; }
    }
}
