using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO
{
    /// <summary>
    /// Transmission configuration info as the configuration service sends it and as it is kept in the local cache
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TransmissionConfigInfo
    {
        /// <summary>
        /// Gets or sets a value indicating the configuration group key
        /// </summary>
        [JsonProperty(Constant.ConfigurationGroupKey)]
        public string ConfigurationGroupKey { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the transmission is enabled
        /// </summary>
        [JsonProperty(Constant.EnableKey)]
        public bool Enable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the transmission configuration
        /// </summary>
        [JsonProperty(Constant.TransmissionConfigKey)]
        public TransmissionConfigurationRoot TransmissionConfiguration { get; set; }
    }
}
