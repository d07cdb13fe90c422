/*
 * A serializable exception with only a message constructor; it passes the text unchanged to
 * Exception and adds no properties.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class RetryAttemptExceededException : Exception
    {
        public RetryAttemptExceededException(string message)
           : base(message) { }
    }
}
