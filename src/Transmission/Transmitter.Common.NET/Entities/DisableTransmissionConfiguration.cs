using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// Disable Transmission to Server For Client ID
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DisableTransmissionConfiguration
    {
        /// <summary>
        /// Gets or sets the client ID for whom transmission would be in disabled state.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the value of expiration date and time for the cached key entries
        /// </summary>
        public DateTime ExpiryDateTime { get; set; }
    }
}
