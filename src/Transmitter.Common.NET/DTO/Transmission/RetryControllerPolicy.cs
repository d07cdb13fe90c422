using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission
{
    /// <summary>
    /// Retry controller policy
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class RetryControllerPolicy
    {
        /// <summary>
        /// Gets or sets a value indicating the maximum retry attempts
        /// </summary>
        [JsonProperty(Constant.MaxAttempts)]
        public int? MaxAttempts { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the initial retry delay in minutes
        /// </summary>
        [JsonProperty(Constant.InitialDelayMinutes)]
        public int? InitialDelayMinutes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the maximum retry delay in minutes
        /// </summary>
        [JsonProperty(Constant.MaxDelayMinutes)]
        public int? MaxDelayMinutes { get; set; }
    }
}
