/*
 * Keeps one process-wide pair of base addresses and builds the upload and configuration endpoint
 * URLs from them. SetAbsoluteUri stores the given base for configuration calls and picks one of
 * three intake bases from which agent host that string contains. The getters then append fixed API
 * paths to whichever base they use. Until SetAbsoluteUri runs, both bases are null, and C#
 * concatenation treats null as empty, so each getter returns only its relative path.
 */
using System;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper
{
    public class DomainUrlConfigurationHelper
    {
        #region Declarations

        private const string DDCTest = "https://intake-dev.example/"; 
        private const string DDCPreProd = "https://intake-uat.example/";
        private const string DDCProduction = "https://intake.example/";

        private static readonly DomainUrlConfigurationHelper _instance = new DomainUrlConfigurationHelper();

        // Domain specific Azure URL
        private string absoluteUriAzure;
        // Domain specific DDC URL
        private string absoluteUriDDC;
        #endregion

        #region Constructor
        private DomainUrlConfigurationHelper() { }

        /// <summary>
        /// Return a singleton instance.
        /// </summary>
        public static DomainUrlConfigurationHelper Instance => _instance;

        public void SetAbsoluteUri(string absoluteUri)
        {
            absoluteUriAzure = absoluteUri ?? throw new ArgumentNullException(nameof(absoluteUri), "AbsoluteUri cannot be null");
            // Matching is a case-insensitive substring test, and the stage host is tested first. A
            // value that matches neither agent host falls through to the test intake base.
            if (absoluteUri.Contains("https://agent-stage.example/", StringComparison.OrdinalIgnoreCase))
            {
                // Preprod URL
                absoluteUriDDC = DDCPreProd;
            }
            else if (absoluteUri.Contains("https://agent.example/", StringComparison.OrdinalIgnoreCase))
            {
                // Prod URL
                absoluteUriDDC = DDCProduction;
            }
            else
            {
                // Test URL
                absoluteUriDDC = DDCTest;

            }
        }
            #endregion

        public string GetEventIntakeUrl()
        {
            // DDC URL
            return absoluteUriDDC + "eventintake/api/v1/payload";
        }

        public string GetBlobIntakeUrl()
        {
            // DDC URL
            return absoluteUriDDC + "blobintake/api/v1/payload";
        }

        public string GetBlobIntakeOnDemandUrl()
        {
            // DDC URL
            return absoluteUriDDC + "ondemandintake/api/v1/payload";
        }

        /// <summary>
        /// Paths are appended with no separator, so the stored base must end in a slash to give a
        /// valid URL.
        /// </summary>
        public string GetTxConfigUrl()
        {
            // Azure URL
            return absoluteUriAzure + "transmission/api/v1/configuration";
        }
    }
}
