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
            string eventIntakeUrl;

            // DDC URL
            eventIntakeUrl = absoluteUriDDC + "eventintake/api/v1/payload";

            return eventIntakeUrl;
        }

        public string GetBlobIntakeUrl()
        {
            string BlobIntakeUrl;

            // DDC URL
            BlobIntakeUrl = absoluteUriDDC + "blobintake/api/v1/payload";

            return BlobIntakeUrl;
        }

        public string GetBlobIntakeOnDemandUrl()
        {
            string BlobIntakeUrl;

            // DDC URL
            BlobIntakeUrl = absoluteUriDDC + "ondemandintake/api/v1/payload";

            return BlobIntakeUrl;
        }

        public string GetTxConfigUrl()
        {
            string txConfigUrl;

            // Azure URL
            txConfigUrl = absoluteUriAzure + "transmission/api/v1/configuration";

            return txConfigUrl;
        }
    }
}
