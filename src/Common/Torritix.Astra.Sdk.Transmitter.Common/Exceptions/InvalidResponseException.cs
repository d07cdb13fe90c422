using System;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{

    /// <summary>
    /// InvalidResponseException is thrown when service returns non-success HTTP response code
    /// </summary>
    [Serializable]
    public class InvalidResponseException : ServicePolicyException
    {
        /// <summary>Initializes a new instance of the <see cref="InvalidResponseException"/> class</summary>
        /// <param name="message">Error message.</param>
        public InvalidResponseException(string message) : base(message)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="InvalidResponseException"/> class</summary>
        /// <param name="code">Error code.</param>
        /// <param name="message">Error message.</param>
        public InvalidResponseException(string code, string message) : base(code, message)
        {
        }
    }
}
