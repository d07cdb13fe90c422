/*
 * Event data wrapping one exception; the constructor stores the argument as-is, including null, in
 * the read-only ExceptionDetails property.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    public class ExceptionReachedEventArgs : EventArgs
    {
        public ExceptionReachedEventArgs(Exception exception)
        {
            ExceptionDetails = exception;
        }

        public Exception ExceptionDetails { get; }
    }
}
