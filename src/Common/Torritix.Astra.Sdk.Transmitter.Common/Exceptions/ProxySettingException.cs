/*
 * Derives from WebException, so handlers catching WebException also catch it; the handler in this
 * namespace throws it with the original WebException as its inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class ProxySettingException : WebException
    {
        public ProxySettingException()
        {
        }

        public ProxySettingException(string message)
            : base(message)
        {
        }

        public ProxySettingException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
