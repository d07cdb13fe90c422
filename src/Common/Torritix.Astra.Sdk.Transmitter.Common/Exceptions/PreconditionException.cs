/*
 * A serializable exception deriving from Exception, built from a message that is handed unchanged
 * to the base constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class PreconditionException : Exception
    {
        public PreconditionException(string message, bool includePreCondMsg = true)
            : base(message) { }
    }
}
