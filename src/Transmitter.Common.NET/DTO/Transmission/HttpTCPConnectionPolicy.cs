using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission
{
    /// <summary>
    /// HTTP TCP connection policy
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class HttpTCPConnectionPolicy
    {
        /// <summary>
        /// Gets or sets a value indicating the maximum connections per server
        /// </summary>
        [JsonProperty(Constant.MaxConnectionsPerServerKey)]
        public int? MaxConnectionsPerServerKey { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the connect timeout in seconds
        /// </summary>
        [JsonProperty(Constant.HttpHandConnectTimeoutInSec)]
        public int? HttpHandConnectTimeoutInSec { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the pooled connection lifetime in minutes
        /// </summary>
        [JsonProperty(Constant.PooledConnectionLifetimeInMin)]
        public int? PooledConnectionLifetimeInMin { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the pooled connection idle timeout in seconds
        /// </summary>
        [JsonProperty(Constant.PooledConnectionIdleTimeoutInSec)]
        public int? PooledConnectionIdleTimeoutInSec { get; set; }
    }
}
