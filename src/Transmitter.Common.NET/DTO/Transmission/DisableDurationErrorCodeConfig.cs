using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission
{
    /// <summary>
    /// Disable duration on error codes
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DisableDurationErrorCodeConfig
    {
        /// <summary>
        /// Gets or sets a value indicating whether the transmission is disabled on error codes
        /// </summary>
        [JsonProperty(Constant.EnableDurationErrorCodesKey)]
        public bool? ShouldDisable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the disable duration in minutes
        /// </summary>
        [JsonProperty(Constant.DisableDurationInMinuteKey)]
        public int? DisableDurationInMinutes { get; set; }
    }
}
