using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// ServiceEndpoint Fields
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ServiceEndpoint
    {
        /// <summary>
        /// Gets or sets a value indicating WebSvcEndPoint
        /// </summary>
        public string WebSvcEndPoint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating DomainName
        /// </summary>
        public string DomainName { get; set; }
    }
}
