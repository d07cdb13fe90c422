using Torritix.Astra.Sdk.Transmitter.Common.Metadata;
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// Gets the details of application profile, event profile and message
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MessageUnit
    {
        /// <summary>
        /// Gets or sets telemetry message
        /// </summary>
        public Message Message { get; set; }

        /// <summary>
        /// Gets or sets application profile.
        /// </summary>
        public ApplicationProfile AppProfile { get; set; }

        /// <summary>
        /// Gets or sets telemetry metadata - schema id and priority
        /// </summary>
        public EventProfile EventProfile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating TransmissionAction
        /// </summary>
        public TransmissionActionResult TransmissionAction { get; set; } = TransmissionActionResult.PendingQueue;
    }
}
