/*
 * A plain exception type with no state of its own; its three constructors only forward the message
 * and inner exception to Exception.
 */
using System;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    public class HttpRetryException : Exception
    {
        public HttpRetryException()
        {
        }

        public HttpRetryException(string message) : base(message)
        {
        }

        public HttpRetryException(string message, Exception inner) : base(message, inner)
        {
        }

    }
}
