/*
 * Builds and caches HttpClient instances, fills upload requests with telemetry and authorization
 * headers, and manages a cached bearer token. GetDefaultHttpClient keeps one client per endpoint
 * host and proxy host. It creates each client over a SocketsHttpHandler whose timeouts and pool
 * limits come from the TCP connection policy, and GetWebProxy or GetDefaultProxy chooses its
 * proxy. UpdateClientWithHeaders calls AddAuthorizationToken, which prefers a token held by
 * CachePolicy over the one on the message. CacheToken is the method that fills that cache.
 */
using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using Torritix.Astra.Sdk.Transmitter.Common.Metadata;
using Microsoft.IdentityModel.JsonWebTokens;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper
{
    public class HttpClientHelper
    {
        public const string AuthorizationHeaderName = "AuthorizationKey";
        public const string HmacHeaderName = "Hmac";
        public const string TokenHeaderName = "Token";
        public const string EntropyHeaderName = "Entropy";

        /// <summary>
        /// Clients live for the lifetime of the process and are shared by every caller whose
        /// endpoint host and proxy host match. ConcurrentDictionary allows lookups and insertions
        /// from several threads at once.
        /// </summary>
        private static readonly ConcurrentDictionary<string, HttpClient> _clients = new();

        public static bool IsValidUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }

            // Only absolute, well-formed URIs pass, so a relative path such as 'api/v1' returns
            // false.
            return Uri.IsWellFormedUriString(url, UriKind.Absolute);
        }

        public static HttpClient GetDefaultHttpClient(ClientConfiguration config, string endpointUrl, ProxySettings proxySettings = null)
        {
            var domain = new Uri(endpointUrl);
            var key = domain.Host;

            // The per-call proxy settings win over the configured user proxy. The key holds the
            // host name only, so endpoints that differ only in path or port share a client. With
            // host 'h1' and proxy host 'p1', the key is 'h1p1'.
            var proxyUrl = proxySettings?.ProxyUri?.Host ?? config.UserProxy?.ProxyUri?.Host;
            if (!string.IsNullOrEmpty(proxyUrl))
            {
                key += proxyUrl;
            }

            // The factory runs only for a new key, so the timeout and proxy of the first call for
            // a key stay fixed for that client. Passing false leaves the handler undisposed when
            // the client is disposed.
            return _clients.GetOrAdd(key, _ =>
            {
                return new HttpClient(GetSocketsHttpHandler(proxySettings ?? config.UserProxy), false)
                {
                    Timeout = TimeSpan.FromSeconds(config.Timeout)
                };
            });
        }
        private static SocketsHttpHandler GetSocketsHttpHandler(ProxySettings proxySettings)
        {
            // Each policy field is read through .Value, so an unset field throws
            // InvalidOperationException and no handler is built.
            HttpTCPConnectionPolicy httpTcpConnectionPolicy = TransmissionConfigurationFactory.Instance.GetHTTPTcpConnectionpolicy();
            return new SocketsHttpHandler
            {
                Proxy = proxySettings == null ? GetDefaultProxy() : GetWebProxy(proxySettings),
                UseProxy = true,
                ConnectTimeout = TimeSpan.FromSeconds(httpTcpConnectionPolicy.HttpHandConnectTimeoutInSec.Value),
                PooledConnectionLifetime = TimeSpan.FromMinutes(httpTcpConnectionPolicy.PooledConnectionLifetimeInMin.Value),
                PooledConnectionIdleTimeout = TimeSpan.FromSeconds(httpTcpConnectionPolicy.PooledConnectionIdleTimeoutInSec.Value),
                MaxConnectionsPerServer = httpTcpConnectionPolicy.MaxConnectionsPerServerKey.Value
            };
        }

        public static void UpdateClientWithHeaders(HttpRequestMessage request, HttpClient client,
            ClientConfiguration clientInitConfiguration, Message message, ApplicationProfile appProfile,
            EventProfile eventProfile, string correlationId)
        {
            // The authorization header is added first. Missing profile strings are sent as empty
            // headers rather than omitted.
            AddAuthorizationToken(request, message.Token);

            request.Headers.Add("Correlation-ID", correlationId);
            request.Headers.Add("st", clientInitConfiguration.DeviceProfile.ServiceTag ?? "");
            request.Headers.Add("sid", $"{message.SchemaId}");
            request.Headers.Add("svid", $"{message.SchemaVersion}");
            request.Headers.Add("tid", eventProfile.TelemetryID ?? "");
            request.Headers.Add("edt", eventProfile.EventDateTime ?? "");
            request.Headers.Add("pid", $"{message.Priority}");
            request.Headers.Add("dcid", $"{message.DataClassification}");
            request.Headers.Add("authType", "CertAuth");
            request.Headers.Add("san", appProfile.SourceAgent ?? "");
            request.Headers.Add("sav", appProfile.SourceVersion ?? "");
            request.Headers.Add("can", eventProfile.CollectingAgent ?? "");
            request.Headers.Add("cav", eventProfile.CollectingVersion ?? "");
            request.Headers.Add("tan", eventProfile.TransmitterAgent ?? "");
            request.Headers.Add("tav", eventProfile.TransmitterVersion ?? "");
            request.Headers.Add("mod", clientInitConfiguration.DeviceProfile.Model ?? "");
            request.Headers.Add("gid", $"{clientInitConfiguration.DeviceProfile.OsProfile.GeoId}");
            // Manufacturer and bundle id are left out entirely when absent, instead of being sent
            // empty.
            if (clientInitConfiguration.DeviceProfile.Manufacturer != null)
            {
                request.Headers.Add("mfr", clientInitConfiguration.DeviceProfile.Manufacturer ?? "");
            }
            if (!string.IsNullOrEmpty(eventProfile.BundleId))
            {
                request.Headers.Add("bid", eventProfile.BundleId ?? "");
            }

            // AppId is sent only when it parses as a GUID. It is rewritten in the default
            // hyphenated lowercase form, so braced or uppercase input loses that formatting.
            if (!string.IsNullOrWhiteSpace(appProfile.ApplicationId) && Guid.TryParse(appProfile.ApplicationId, out Guid validAppId))
            {
                request.Headers.Add("AppId", validAppId.ToString());
            }

            var appMetadataHeaders = TransmissionConfigurationFactory.Instance.GetAppMetadataHeaders(message.SchemaId, appProfile.ApplicationId);
            if (appProfile.AppMetadata?.Count > 0 && appMetadataHeaders.Count > 0)
            {
                foreach (KeyValuePair<string, string> appMetadata in appProfile.AppMetadata)
                {
                    var key = appMetadata.Key;
                    var value = appMetadata.Value;
                    // A metadata entry becomes a header only when its key is in the configured
                    // list for this schema and application and no header of that name is already
                    // on the request. Both checks ignore case, so metadata cannot replace the
                    // fixed headers above.
                    if (appMetadataHeaders.Any(header => string.Equals(header, key, StringComparison.OrdinalIgnoreCase)) &&
                       !request.Headers.Any(header => string.Equals(header.Key, key, StringComparison.OrdinalIgnoreCase)))
                    {
                        request.Headers.Add(key, value);
                    }
                }
            }
        }

        public static void AddAuthorizationToken(HttpRequestMessage request, string newToken)
        {
            // The empty check applies to the passed token, so this throws even when a cached token
            // would have been used.
            if (string.IsNullOrEmpty(newToken))
            {
                throw new ArgumentException("Authorization token can not be empty.");
            }

            var token = GetCachedToken(newToken);
            // Cached tokens are stored without the prefix, so 'abc' is sent as 'Bearer abc'. A
            // token that already starts with Bearer, in any case, is left unchanged.
            if (!token.StartsWith("Bearer", StringComparison.InvariantCultureIgnoreCase))
            {
                token = "Bearer " + token;
            }

            request.Headers.Add("Authorization", token);
        }

        public static string GetCachedToken(string newToken)
        {
            // A non-empty cached token always overrides the caller's token.
            var token = CachePolicy.Instance.GetCachedJWTToken();

            if (!string.IsNullOrEmpty(token))
            {
                SDKLogger.Debug("Using cached token for API calls", LoggerComponentName.TXSDK);
                return token;
            }
            else
            {
                SDKLogger.Debug("Cached token not found for API calls", LoggerComponentName.TXSDK);
                return newToken;
            }
        }

        public static void CacheToken(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return;
            }

            // While a token is cached, new tokens are ignored rather than replacing it.
            var existingCachedToken = CachePolicy.Instance.GetCachedJWTToken();
            if (!string.IsNullOrEmpty(existingCachedToken))
            {
                return;
            }

            try
            {
                var jwt = token.StartsWith("Bearer", StringComparison.InvariantCultureIgnoreCase) ? token.Replace("Bearer ", "", StringComparison.InvariantCultureIgnoreCase) : token;
                var jsonWebToken = new JsonWebTokenHandler().ReadJsonWebToken(jwt);
                // The cache time is the token expiry minus a three-minute margin. For example, a
                // token valid for 60 more minutes gives 57. The token is cached only when that
                // figure is above zero and below the configured maximum, and fractional minutes
                // are truncated.
                var expiryDuration = jsonWebToken.ValidTo - DateTime.UtcNow - TimeSpan.FromMinutes(3);
                if (expiryDuration > TimeSpan.FromMinutes(0) && expiryDuration < TimeSpan.FromMinutes(TransmissionConfigurationFactory.Instance.GetMaxTokenExpDurInMin()))
                {
                    SDKLogger.Debug($"Caching token for next API calls for minutes: {expiryDuration.TotalMinutes}", LoggerComponentName.TXSDK);
                    CachePolicy.Instance.AddTokenToMemoryCache(jwt, (int)expiryDuration.TotalMinutes);
                }
                else
                {
                    SDKLogger.Debug("Token is not cached, since CacheTimeSpanRequest < 0 || CacheTimeSpanRequest > 15", LoggerComponentName.TXSDK);
                }
            }
            catch (Exception ex)
            {
                // Parse failures are logged and swallowed, so a malformed token simply stays
                // uncached.
                SDKLogger.Error("Failed to cache token: " + ex.Message, LoggerComponentName.TXSDK);
            }
        }

        /// <summary>
        /// Returns Proxy
        /// </summary>
        /// <param name="proxySettings">Configured proxy settings</param>
        /// <returns>Specified Proxy or Default Proxy</returns>
        private static IWebProxy GetWebProxy(ProxySettings proxySettings)
        {
            if (proxySettings == null)
            {
                return GetDefaultProxy();
            }

            // ProxySettings has some precedence over the ClientConfiguration.
            if (proxySettings.Proxy != null)
            {
                return proxySettings.Proxy;
            }

            // A missing or malformed URI falls back to the system default proxy below.
            if (ValidateProxy(proxySettings))
            {
                SDKLogger.Debug("Proxy Info: using proxy URI", LoggerComponentName.TXSDK);
                var proxyInfo = $"{proxySettings.ProxyUri}:{proxySettings.ProxyUri.Port}";

                var credential = new NetworkCredential(proxySettings.Username, proxySettings.Password, proxySettings.Domain);

                // Passing false means local addresses are not bypassed, so they also go through
                // this proxy, using the given credentials rather than the user's.
                return new WebProxy(proxyInfo, false)
                {
                    UseDefaultCredentials = false,
                    Credentials = credential
                };
            }

            return GetDefaultProxy();
        }

        private static IWebProxy GetDefaultProxy()
        {
            // The implementation to read configuration from HttpClient.
            var defaultProxy = HttpClient.DefaultProxy;
            // HttpClient.DefaultProxy is a shared static instance, so setting its credentials here
            // affects every user of the default proxy in the process.
            defaultProxy.Credentials = CredentialCache.DefaultCredentials;
            return defaultProxy;
        }

        private static bool ValidateProxy(ProxySettings proxySettings)
        {
            // RelativeOrAbsolute accepts any well-formed URI string, so only a null or malformed
            // URI fails.
            if (proxySettings?.ProxyUri != null
                && Uri.IsWellFormedUriString(proxySettings.ProxyUri.ToString(), UriKind.RelativeOrAbsolute))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
