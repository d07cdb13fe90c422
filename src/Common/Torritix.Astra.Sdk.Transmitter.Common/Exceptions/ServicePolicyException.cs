using System;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    /// <summary>
    /// Base class for all the policy related exceptions
    /// </summary>
    [Serializable]
    public class ServicePolicyException : Exception
    {
        /// <summary>Initializes a new instance of the <see cref="ServicePolicyException"/> class</summary>
        public ServicePolicyException()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="ServicePolicyException"/> class</summary>
        /// <param name="message">Error message.</param>
        public ServicePolicyException(string message)
            : base(message)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="ServicePolicyException"/> class</summary>
        /// <param name="statusCode">Http status code in the Quota response.</param>
        /// <param name="statusMessage">Http status message in the quota response. This message will be shown in the Event Viewer</param>
        public ServicePolicyException(string statusCode, string statusMessage)
            : base(statusMessage)
        {
            // statusMessage serves both as Message and as ServicePolicyReturnStatusMessage, so
            // both always hold the same text after this constructor.
            this.ServicePolicyReturnStatusCode = statusCode;
            this.ServicePolicyReturnStatusMessage = statusMessage;
        }

        /// <summary>Initializes a new instance of the <see cref="ServicePolicyException"/> class</summary>
        /// <param name="message">Error message.</param>
        /// <param name="inner">Inner exception that caused this exception.</param>
        public ServicePolicyException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Null unless the status code constructor ran. The protected setter lets derived types
        /// assign it.
        /// </summary>
        public string ServicePolicyReturnStatusCode { get; protected set; }

        public string ServicePolicyReturnStatusMessage { get; protected set; }
    }
}
