using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission
{
    /// <summary>
    /// Policies of an application within a schema
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ApplicationConfigurations : PolicyConfiguration
    {
        /// <summary>
        /// Gets or sets a value indicating the application id
        /// </summary>
        [JsonProperty(Constant.TxApplicationId)]
        public string ApplicationId { get; set; }
    }
}
