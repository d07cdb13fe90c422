using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission
{
    /// <summary>
    /// Schema configuration, the global level of the policies
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TransmissionConfiguration : PolicyConfiguration
    {
        /// <summary>
        /// Gets or sets a value indicating the policies of each schema
        /// </summary>
        [JsonProperty(Constant.SchemasKey)]
        public List<SchemaConfigurationPolicy> SchemaConfigurationPolicies { get; set; }
    }
}
