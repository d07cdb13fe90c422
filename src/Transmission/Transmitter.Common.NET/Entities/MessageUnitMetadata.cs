using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// Represents the entiries with unique id's for Enduser session, Batch session and Unique file name of persisted file
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MessageUnitMetadata
    {
        /// <summary>
        /// Gets or sets transaction id which is unique id of end user session
        /// </summary>
        public string TID { get; set; }

        /// <summary>
        /// Gets or sets batch id A session of telemetry messages controlled by business rules on batch policy
        /// </summary>
        public string BID { get; set; }

        /// <summary>
        /// File name of persisted file, file name has unique id with timestamp eg. 72757261-cfac-4b4d-8e7c-381ec9364b54-20241030201523334.JZP
        /// </summary>
        public string FNAME { get; set; }

        /// <summary>
        /// Gets or sets value for DataClassification.
        /// </summary>
        public string EDT { get; set; }
    }
}
