/*
 * A serializable exception deriving directly from Exception, with the three standard constructors
 * forwarding message and inner exception and no extra state.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class MessageSchemaException : Exception
    {
        public MessageSchemaException()
        {
        }

        public MessageSchemaException(string message)
            : base(message)
        {
        }

        public MessageSchemaException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
