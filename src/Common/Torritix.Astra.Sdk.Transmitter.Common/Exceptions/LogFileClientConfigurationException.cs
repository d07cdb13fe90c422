/*
 * A LogFileClientException subtype with one message-only constructor; StatusCode and StatusMessage
 * stay null because that base constructor does not set them.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class LogFileClientConfigurationException : LogFileClientException
    {
        public LogFileClientConfigurationException(string message)
            : base(message) { }
    }

}
