using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using Torritix.Astra.Sdk.Transmitter.Common.Metadata;
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// Client configuration class to hold property values provided by client application
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ClientConfiguration
    {
        /// <summary>
        /// SDK log file name
        /// </summary>
        public const string SDKLogFileName = "RENLABEX.Transmission";

        /// <summary>
        /// Default time out in seconds
        /// </summary>
        public const int TimeOut_Default = 120;

        /// <summary>
        /// Backing field for Timeout. Zero or a negative value is never returned; it is replaced by
        /// TimeOut_Default (120 seconds).
        /// </summary>
        private int _timeout;
        private string _serverURL;

        /// <summary>
        /// Gets or sets a value indicating device profile - Contain metadata about machine
        /// </summary>
        public DeviceProfile DeviceProfile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating timeout. Default as 120 seconds
        /// </summary>
        public int Timeout
        {
            get
            {
                // The getter also normalizes the value, because a fresh instance has _timeout = 0,
                // so the first read returns 120 even if Timeout was never set.
                if (_timeout <= 0)
                {
                    _timeout = TimeOut_Default;
                }

                return _timeout;
            }

            set
            {
                _timeout = value;
                // Any value of 0 or below is stored as 120. For example, setting -5 gives 120,
                // while setting 30 keeps 30.
                if (_timeout <= 0)
                {
                    _timeout = TimeOut_Default;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether is valid configuration
        /// </summary>
        public bool IsValidConfiguration 
        {
            get
            {
                // Only FolderPath and DeviceProfile decide validity. ServerURL is not checked
                // here, so a valid configuration can still make AbsoluteUri throw.
                return !string.IsNullOrEmpty(this.FolderPath) && this.DeviceProfile != null;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating proxy settings give by end user
        /// </summary>
        public ProxySettings UserProxy { get; set; }

        /// <summary>
        /// Gets or sets file location of SDK loggin, This log file contains SDK logging and network transaction logging
        /// </summary>
        public string FolderPath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating sdk log file name
        /// </summary>
        public string SdkLogFileName { get; set; } = SDKLogFileName;

        /// <summary>
        /// Gets or sets a value indicating SDK log configurations
        /// </summary>
        public SDKLogConfiguration SDKLogConfig { get; set; }

        /// <summary>
        /// Gets a value indicating Retry configuration
        /// </summary>
        public RetryEntities RetryEntities { get; set; }

        /// <summary>
        /// Gets or sets the server URL value to custom server URL or pilot server URL.
        /// NOTE: Only to be set for pilot or any other custom server URL
        /// </summary>
        public string ServerURL
        {
            get
            {
                return _serverURL;
            }

            set
            {
                _serverURL = value;
            }
        }

        /// <summary>
        /// Gets server Url absolute Uri.
        /// </summary>
        public string AbsoluteUri
        {
            get
            {
                // The Uri constructor throws ArgumentNullException for a null ServerURL and
                // UriFormatException for a relative or malformed one. AbsoluteUri returns the
                // normalized form, for example with a trailing slash added after a bare host.
                Uri serUri = new Uri(this.ServerURL);
                return serUri.AbsoluteUri;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the collector application version.
        /// </summary>
        public string CollectorAppVersion { get; set; }
    }
}
