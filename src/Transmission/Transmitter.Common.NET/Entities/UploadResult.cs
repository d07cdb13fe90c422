using Torritix.Astra.Sdk.Transmitter.Common.Exceptions;
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// UploadResult.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UploadResult
    {
        /// <summary>
        /// Holds only what HideSensitiveData returned, never the raw value that was assigned.
        /// </summary>
        private Exception _exception;

        /// <summary>
        /// Gets or sets a value indicating Event Unique Id
        /// </summary>
        public Guid EUID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether result is success.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Message
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating ForceConfigRefresh
        /// </summary>
        public bool ForceConfigRefresh { get; set; }

        /// <summary>
        /// Gets or sets a value indicating UploadType. (Text/File)
        /// </summary>
        public string UploadType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Exception.
        /// </summary>
        public Exception? Exception
        {
            get
            {
                return _exception;
            }

            set
            {
                // Every assignment, including null, goes through
                // ExceptionAnalyzer.HideSensitiveData. The getter returns that call's result, not
                // the value passed in, so code reading Exception sees the filtered form.
                _exception = ExceptionAnalyzer.HideSensitiveData(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating TransmissionErrorType
        /// </summary>
        public TransmissionErrorType TransmissionErrorType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating TransmissionAction
        /// </summary>
        public TransmissionActionResult TransmissionAction { get; set; } = TransmissionActionResult.FailureRetryLater;

        /// <summary>
        /// Gets or sets a value indicating RetryDurationInMinutes
        /// </summary>
        public int RetryDurationInMinutes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating RefreshPolicy
        /// </summary>
        public bool RefreshPolicy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Api Response Time.
        /// </summary>
        public long ApiResponseTime { get; set; }
    }
}
