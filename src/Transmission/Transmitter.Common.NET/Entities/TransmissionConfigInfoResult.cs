using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// Holds result object to hold information about Transmission Configuration 
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TransmissionConfigInfoResult
    {
        /// <summary>
        /// Gets or sets a value indicating transmission config
        /// </summary>
        public TransmissionConfigurationRoot TransmissionConfig { get; set; }

        /// <summary>
        /// Gets or sets a indicating Successful response from server
        /// </summary>
        public bool IsSuccess { get; set; }
    }
}
