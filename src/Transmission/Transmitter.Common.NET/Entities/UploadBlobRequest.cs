using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// UploadBlobRequest
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UploadBlobRequest : PayloadRequest
    {
        /// <summary>
        /// Gets or sets a value indicating Data
        /// </summary>
        public Stream? Data { get; set; }

        /// <summary>
        /// Gets or sets a value indicating DataBytes
        /// </summary>
        public byte[] DataBytes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating TotalDataLength
        /// </summary>
        public long TotalDataLength { get; set; }

        /// <summary>
        /// Gets or sets a value indicating FileName
        /// </summary>
        public string FileName { get; set; }
    }
}
