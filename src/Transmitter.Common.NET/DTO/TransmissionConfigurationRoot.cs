using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO
{
    /// <summary>
    /// Transmission configuration with its cache rules
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TransmissionConfigurationRoot
    {
        /// <summary>
        /// Gets or sets a value indicating the cache time in minutes
        /// </summary>
        [JsonProperty(Constant.CacheTimeInMinutesKey)]
        public double CacheTimeInMinutes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the cached configuration should be used
        /// </summary>
        [JsonProperty(Constant.UseCacheKey)]
        public bool ShouldUseCache { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the rule key
        /// </summary>
        [JsonProperty(Constant.RuleKey)]
        public string RuleKey { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the transmission is enabled
        /// </summary>
        [JsonProperty(Constant.EnableKey)]
        public bool Enable { get; set; }

        /// <summary>
        /// Gets or sets the schema configuration as the service sends it, a JSON string
        /// </summary>
        [JsonProperty(Constant.SchemasKey, NullValueHandling = NullValueHandling.Ignore)]
        public string SchemaConfigurations { get; set; }

        /// <summary>
        /// Gets or sets the parsed schema configuration
        /// </summary>
        [JsonProperty("schmcnf")]
        public Transmission.TransmissionConfiguration SchemaConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the value of expiration date and time of the cached configuration
        /// </summary>
        [JsonProperty("expdt")]
        public DateTime ExpiryDateTime { get; set; }
    }
}
