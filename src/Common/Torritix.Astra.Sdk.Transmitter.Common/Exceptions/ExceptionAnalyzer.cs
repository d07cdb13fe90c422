using System;
using System.Text.RegularExpressions;

namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    /// <summary>
    /// Hides the secrets that an exception message may carry before it is kept or sent
    /// </summary>
    public static class ExceptionAnalyzer
    {
        private const string Mask = "***";

        // A SAS signature or token in a URL's query, and a bearer token
        private static readonly Regex SensitiveData = new(
            @"(?<name>[?&](?:sig|sto|token|access_token)=)[^&\s,]+|(?<name>Bearer\s+)[^\s,]+",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Returns the exception with the secrets in its message masked, the same exception when there are none
        /// </summary>
        /// <param name="exception">exception to analyze</param>
        /// <returns>exception without sensitive data</returns>
        public static Exception? HideSensitiveData(Exception? exception)
        {
            if (exception == null)
            {
                return null;
            }

            string message = SensitiveData.Replace(exception.Message, match => match.Groups["name"].Value + Mask);
            return message == exception.Message ? exception : new Exception(message);
        }
    }
}
