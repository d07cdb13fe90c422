using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// DisableTransmissionConfig.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DisableTransmissionControlConfig
    {
        /// <summary>
        /// Gets or sets a value of disable time to start transmission to cloud.
        /// </summary>
        [JsonProperty(PropertyName = "distransdurinmin",NullValueHandling = NullValueHandling.Ignore)]
        public int DisableTransmissionDurationInMinutes { get; set; }
    }
}
