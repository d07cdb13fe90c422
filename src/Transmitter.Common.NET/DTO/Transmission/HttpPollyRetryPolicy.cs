using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission
{
    /// <summary>
    /// HTTP retry policy
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class HttpPollyRetryPolicy
    {
        /// <summary>
        /// Gets or sets a value indicating whether the HTTP retry is enabled
        /// </summary>
        [JsonProperty(Constant.HttpRetryEnabledKey)]
        public bool? HttpRetryEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the HTTP retry count
        /// </summary>
        [JsonProperty(Constant.HttpRetryCountKey)]
        public int? HttpRetryCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the exponential value of the wait between retries
        /// </summary>
        [JsonProperty(Constant.HttpRetryExpValueKey)]
        public int? HttpRetryExpValue { get; set; }
    }
}
