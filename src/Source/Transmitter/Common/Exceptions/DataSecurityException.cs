/*
 * Derives from SecurityException, so catch clauses for SecurityException also receive it; the
 * three constructors only forward message and inner exception and add no state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class DataSecurityException : SecurityException
    {
        public DataSecurityException()
        {
        }

        public DataSecurityException(string message)
            : base(message)
        {
        }

        public DataSecurityException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
