/*
 * A serializable exception with one message constructor that passes the text unchanged to
 * Exception.
 */
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class DisableTelemetryException : Exception
    {
        public DisableTelemetryException(string message)
            : base(message) { }
    }
}
