/*
 * A LogFileClientException subtype; the two-argument constructor routes code and message to the
 * base so StatusCode and StatusMessage are set, while the one-argument constructor leaves them
 * null.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class LogFileClientStorageException : LogFileClientException
    {
        public LogFileClientStorageException(string message)
            : base(message) { }
        public LogFileClientStorageException(string code, string message)
            : base(code, message) { }
    }
}
