/*
 * A ServicePolicyException subtype; the code-and-message constructor also fills the base status
 * code and status message properties, while the message-only constructor does not.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class ServiceDisabledException : ServicePolicyException
    {
        public ServiceDisabledException(string message)
            : base(message) { }
        public ServiceDisabledException(string code, string message)
            : base(code, message) { }
    }

}
