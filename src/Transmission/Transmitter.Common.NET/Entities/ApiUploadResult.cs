using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// Resultant fields from api object
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ApiUploadResult
    {
        /// <summary>
        /// Gets or sets a value indicating ForceConfigRefresh
        /// </summary>
        [JsonProperty("fcnfref")]
        public int ForceConfigRefresh { get; set; }
    }

    /// <summary>
    /// Api Upload Repsonse
    /// </summary>
    public class ApiUploadRepsonse
    {
        /// <summary>
        /// Gets or sets a value indicating ForceConfigRefresh.
        /// </summary>
        public bool ForceConfigRefresh { get; set; }

        /// <summary>
        /// Gets or sets a value indicating IsSuccess.
        /// </summary>
        public bool IsSuccess { get; set; }
    }
}
