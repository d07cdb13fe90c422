/*
 * Carries the follow-up action for an upload rejected by a limit, mapping an integer code passed
 * to the constructor onto a TransmissionActionResult. Only the message and that action are stored.
 */
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    /// <summary>
    /// UploadLimitExceededException.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class UploadLimitExceededException : Exception
    {
        /// <summary>
        /// Gets or sets TransmissionActionResult.
        /// </summary>
        public TransmissionActionResult TransmissionActionResult { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadLimitExceededException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="retryAction">The retry action.</param>
        public UploadLimitExceededException(string message, int retryAction)
            : base(message)
        {
            // Only code 2 leads to a later retry. Code 1 and every other value, including 0 and
            // negatives, fall to FailureIgnore, so any new code needs its own case to map
            // elsewhere.
            switch (retryAction)
            {
                case 1:
                    {
                        TransmissionActionResult = TransmissionActionResult.FailureIgnore;
                        break;
                    }

                case 2:
                    {
                        TransmissionActionResult = TransmissionActionResult.FailureRetryLater;
                        break;
                    }

                default:
                    {
                        TransmissionActionResult = TransmissionActionResult.FailureIgnore;
                        break;
                    }
            }
        }
    }
}
