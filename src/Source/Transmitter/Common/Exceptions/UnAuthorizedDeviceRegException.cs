/*
 * A plain exception whose three standard constructors forward message and inner exception; unlike
 * most exception types here, it has no Serializable attribute.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    public class UnAuthorizedDeviceRegException : Exception
    {
        public UnAuthorizedDeviceRegException()
        {
        }

        public UnAuthorizedDeviceRegException(string message)
            : base(message)
        {
        }

        public UnAuthorizedDeviceRegException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
