using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO
{
    /// <summary>
    /// Types of the transmission configuration requests and caches
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class TransmissionConfigType
    {
        /// <summary>
        /// Default configuration request
        /// </summary>
        public const int Default = 0;

        /// <summary>
        /// Transmission configuration, key of its in-memory cache
        /// </summary>
        public const int TransmissionConfig = 1;
    }
}
