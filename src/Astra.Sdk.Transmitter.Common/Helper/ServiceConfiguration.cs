/*
 * Loads the web service endpoint and domain name from a JSON resource embedded in this assembly
 * into static properties. ReadServiceEndpoint must run before the properties are read, and until
 * then both are null. ReadEndpoint takes the last manifest resource, deserializes it as a
 * ServiceEndpoint and rejects a result with a blank domain or endpoint.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;

using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper
{
    public class ServiceConfiguration
    {
        private static string _websvcendpoint;

        public static string DomainName { get; private set; }

        public static string WebSvcEndPoint
        {
            get
            {
                // The trailing slash is appended on the first read and stored, so paths can be
                // concatenated directly. A value ending in 'api' is returned as 'api/'.
                if (!string.IsNullOrWhiteSpace(_websvcendpoint) && !_websvcendpoint.EndsWith("/"))
                {
                    _websvcendpoint += "/";
                }
                return _websvcendpoint;
            }
            private set
            {
                _websvcendpoint = value;
            }
        }

        public static void ReadServiceEndpoint()
        {
            ServiceEndpoint endpoint = ReadEndpoint();

            WebSvcEndPoint = endpoint.WebSvcEndPoint;
            DomainName = endpoint.DomainName;
        }

        private static ServiceEndpoint ReadEndpoint()
        {
            try
            {
                // The last resource name is taken as the config file. Last throws on an assembly
                // with no resources, and the catch below turns that into the wrapped exception.
                string resourceName = Assembly.GetExecutingAssembly()?.GetManifestResourceNames()?.Last();
                if (resourceName == null)
                {
                    throw new Exception("Endpoint config file not found.");
                }

                using (System.IO.Stream stream = Assembly.GetExecutingAssembly()?.GetManifestResourceStream(resourceName))
                {
                    if (stream == null)
                    {
                        return null;
                    }
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        ServiceEndpoint serviceEndpoint = JsonConvert.DeserializeObject<ServiceEndpoint>(reader.ReadToEnd());
                        if (serviceEndpoint == null || string.IsNullOrWhiteSpace(serviceEndpoint.DomainName)
                            || string.IsNullOrWhiteSpace(serviceEndpoint.WebSvcEndPoint))
                        {
                            throw new Exception("Service endpoint can not be empty.");
                        }
                        return serviceEndpoint;
                    }
                }
            }
            catch (Exception ex)
            {
                SDKLogger.Error("Failed to read the endpoint config.", ex, LoggerComponentName.TXSDK);
                // Any failure, including the validation throws above, is logged and rethrown as a
                // plain Exception that carries only the original message.
                throw new Exception("Failed to read the endpoint config: " + ex.Message);
            }
        }
    }
}
