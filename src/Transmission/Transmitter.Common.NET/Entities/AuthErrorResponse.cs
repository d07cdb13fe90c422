using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// AuthErrorResponse
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AuthErrorResponse
    {
        /// <summary>
        /// Gets or sets a value indicating Error
        /// </summary>
        public Error Error { get; set; }
    }
}
