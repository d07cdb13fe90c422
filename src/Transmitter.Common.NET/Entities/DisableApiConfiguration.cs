using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// DisableApiConfiguration.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DisableApiConfiguration
    {
        /// <summary>
        /// Gets or sets a value of disable time to next API call in minutes for the error code 424.
        /// </summary>
        public double? DisableNextAPICallDurationInMin { get; set; }

        /// <summary>
        /// Gets or sets the value of Cache key glb/X-APP-ID.
        /// </summary>
        public string key { get; set; }
    }
}
