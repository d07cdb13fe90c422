/*
 * A serializable exception whose single constructor passes its message to Exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [Serializable]
    public class PreConditionServerException : Exception
    {
        public PreConditionServerException(string message, bool includePreCondMsg = true)
            : base(message) { }
    }

}
