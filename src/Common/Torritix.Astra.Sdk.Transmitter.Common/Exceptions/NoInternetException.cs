/*
 * Defines a serializable exception that carries only a message and adds no members of its own.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class NoInternetException : Exception
    {
        /// <summary>
        /// The message passes unchanged to the base Exception.
        /// </summary>
        public NoInternetException(string message)
            : base(message) { }
    }
}
