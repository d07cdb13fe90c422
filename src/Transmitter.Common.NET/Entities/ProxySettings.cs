using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// ProxySettings
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ProxySettings
    {
        /// <summary>
        /// Gets or sets a value indicating ProxyUri
        /// </summary>
        public Uri ProxyUri { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Username
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Password
        /// </summary>
        public System.Security.SecureString Password { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Domain
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Proxy
        /// </summary>
        public System.Net.IWebProxy Proxy { get; set; }
    }
}
