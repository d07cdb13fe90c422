using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// Contains the array of messages to be transmitted in one batch or same transaction
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MessageTransmissionBatch
    {
        /// <summary>
        /// Gets or sets the values of message transmission unit list
        /// </summary>
        public List<MessagesTransmissionUnit> MessagesTransmissionUnitList { get; set; }

        /// <summary>
        /// Gets or sets content of the message which is language type, in tune of Cloud provider
        /// </summary>
        public MessageUnit LatestMessageUnit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating TotalCompressedFileSize
        /// </summary>
        public long TotalCompressedFileSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating CompressedFileName
        /// </summary>
        public string CompressedFileName { get; set; }
    }
}
