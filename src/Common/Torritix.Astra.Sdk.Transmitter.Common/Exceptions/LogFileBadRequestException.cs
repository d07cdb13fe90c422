/*
 * A LogFileClientException subtype carrying only a message; its single constructor passes the text
 * straight to the base class.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class LogFileBadRequestException : LogFileClientException
    {
        public LogFileBadRequestException(string message)
            : base(message) { }
    }
}
