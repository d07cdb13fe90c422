using Torritix.Astra.Sdk.Transmitter.Common.Metadata;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// PayloadRequest
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PayloadRequest
    {
        /// <summary>
        /// Gets or sets a value indicating Configuration
        /// </summary>
        public ClientConfiguration Configuration { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Message
        /// </summary>
        public Message Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating AppProfile
        /// </summary>
        public ApplicationProfile AppProfile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating EventProfile
        /// </summary>
        public EventProfile EventProfile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating CorrelationId
        /// </summary>
        public string CorrelationId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating MessageMetadata
        /// </summary>
        public string MessageMetadata { get; set; }
    }
}
