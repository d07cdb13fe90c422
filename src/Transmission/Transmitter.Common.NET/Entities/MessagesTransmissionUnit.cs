using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// Represents all the individual entities required for building a message object S=Source,T=Telemetry message, A=Application, E=Event/ Server
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MessagesTransmissionUnit
    {
        /// <summary>
        /// Gets or sets payload for request
        /// </summary>
        public byte[] PayloadInBytes { get; set; }

        /// <summary>
        /// Gets or sets message unit metadata
        /// </summary>
        public MessageUnitMetadata MessageUnitMetadata { get; set; }

        /// <summary>
        /// Gets or sets the message unit
        /// </summary>
        public MessageUnit MessageUnit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating weather event is queued for transmission or not
        /// </summary>
        public bool QueuedForTransmission { get; set; }
    }
}
