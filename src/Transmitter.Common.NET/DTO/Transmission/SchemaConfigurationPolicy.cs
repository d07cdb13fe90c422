using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission
{
    /// <summary>
    /// Policies of a schema
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SchemaConfigurationPolicy : PolicyConfiguration
    {
        /// <summary>
        /// Gets or sets a value indicating the schema id
        /// </summary>
        [JsonProperty(Constant.TxSchemaId)]
        public int SchemaId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the policies of each application
        /// </summary>
        [JsonProperty(Constant.ApplicationConfigurationsKey)]
        public List<ApplicationConfigurations> Apps { get; set; }
    }
}
