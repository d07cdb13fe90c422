/*
 * An exception that records which TransmissionActionResult a caller should apply, chosen in the
 * constructor from an integer action code.
 */
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class UploadFailedLimitExdException : Exception
    {
        public TransmissionActionResult TransmissionActionResult { get; set; }
        public UploadFailedLimitExdException(string message,int retryAction)
            : base(message) {

            // 2 maps to FailureRetryLater; 1 and every other value, such as 0 or 3, give
            // FailureIgnore, so only an exact 2 asks for a later retry.
            switch (retryAction)
            {
                case 1:
                    TransmissionActionResult = TransmissionActionResult.FailureIgnore;
                    break;

                case 2:
                    TransmissionActionResult = TransmissionActionResult.FailureRetryLater;
                    break;

                default:
                       TransmissionActionResult = TransmissionActionResult.FailureIgnore;
                    break;
            }
        }
    }
}
