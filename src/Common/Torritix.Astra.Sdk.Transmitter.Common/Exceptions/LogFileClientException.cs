/*
 * A serializable base exception that other exceptions here derive from; it adds optional
 * StatusCode and StatusMessage strings to the usual message and inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class LogFileClientException : Exception
    {
        public LogFileClientException()
        { }
        public LogFileClientException(string message)
            : base(message) { }

        public LogFileClientException(Exception exc)
            : base(exc.Message, exc)
        { }

        /// <summary>
        /// Only this constructor fills the two status properties, and the status message also
        /// becomes Message; every other constructor leaves both properties null.
        /// </summary>
        public LogFileClientException(string statusCode, string statusMessage) : base(statusMessage)
        {
            StatusCode = statusCode;
            StatusMessage = statusMessage;
        }
        public LogFileClientException(string message, Exception inner)
            : base(message, inner) { }

        public string StatusCode { get; protected set; }
        public string StatusMessage { get; protected set; }

    }
}
