/*
 * A message-only LogFileClientException subtype with no added state; the message passes unchanged
 * to the base constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class LogFileUnauthorizedException : LogFileClientException
    {
        public LogFileUnauthorizedException(string message)
            : base(message) { }
    }
}
