namespace Torritix.Astra.Sdk.Transmitter.Common.Helper
{
    /// <summary>
    /// Information about the SDK application
    /// </summary>
    public static class ApplictionHelper
    {
        /// <summary>
        /// Gets the version of the SDK
        /// </summary>
        public static string SDKAppVersion => typeof(ApplictionHelper).Assembly.GetName().Version?.ToString();
    }
}
