using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// File Upload Message
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class FileUploadMessage : MessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileUploadMessage"/> class.
        /// </summary>
        public FileUploadMessage()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileUploadMessage"/> class.
        /// </summary>
        /// <param name="messageBase">message base</param>
        public FileUploadMessage(MessageBase messageBase)
            : base(messageBase)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating File path
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating file name
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating file extension
        /// </summary>
        public string FileExtension { get; set; }

        /// <summary>
        /// Gets or sets a value indicating file type
        /// </summary>
        public string FileType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating file size in bytes
        /// </summary>
        public long OriginalByteSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating file size in bytes
        /// </summary>
        public long CompressedByteSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Checksum
        /// </summary>
        public string Checksum { get; set; }

        /// <summary>
        /// Gets or sets a value indicating compression type
        /// </summary>
        public string CompressionType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating custom meta data to be used by the applications
        /// </summary>
        public Dictionary<string, string> AppCustomMetaData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating request id sent by the client
        /// </summary>
        public string RequestId { get; set; }
    }
}
