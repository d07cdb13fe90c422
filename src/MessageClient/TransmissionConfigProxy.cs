using System;
using System.Net;
using System.Text;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Exceptions;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using Torritix.Astra.Sdk.Transmitter.Common.Interfaces;
using Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission;
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;

namespace Torritix.Astra.Sdk.Transmitter.Common.MessageClient;

/// <summary>
/// Transmission config proxy, communicates to the internet through HTTP API
/// </summary>
public class TransmissionConfigProxy : ITransmissionConfigProxy
{
    /// <summary>
    /// ReRegisterDeviceErrCodeStart starts with errorcode 10050 which defines server request device re-register
    /// </summary>
    private const long ReRegisterDeviceErrCodeStart = 10050;

    /// <summary>
    /// ReRegisterDeviceErrCodeEnd ends with errorcode 10099 which defines server request device re-register
    /// </summary>
    private const long ReRegisterDeviceErrCodeEnd = 10099;

    /// <summary>
    /// Constructor for the TransmissionConfigProxy class. Loads the cache configurations.
    /// </summary>
    public TransmissionConfigProxy()
    {
        //one time
        Helper.TransmissionConfigCacheHelper.LoadTransmissionCacheConfig();
        // Both caches are loaded once per proxy instance, before any request reads them.
        Helper.DisableTransmissionCacheHelper.LoadDisableTransmissionCacheConfig();
    }

    #region TransmissionConfig

      /// <summary>
      /// Calls (HTTPAPI) the Transmission Config service to obtain the transmission config info for validating if the data to be 
      /// sent for certain scenario is allowed/not allowed.
      /// </summary>
      /// <param name="clientConfiguration">client configuration</param>
      /// <param name="token">jwt token which was negotiated with the device registration service</param>
      /// <param name="transmissionConfigRequest">Transmission config request object with the request values</param>
      /// <param name="clientProxy">internet proxy</param>
      /// <param name="forceRefresh">Force refresh the config from server config</param>     
      /// <returns>TransmissionConfigurationRoot object</returns>
    public async Task<TransmissionConfigurationRoot> LoadTransmissionConfigAsync(ClientConfiguration clientConfiguration,
                                                                      string token,
                                                                      TransmissionConfigRequestBody transmissionConfigRequest,
                                                                      ProxySettings clientProxy = null,
                                                                      bool forceRefresh = false)
    {
        // The snapshot is taken before the try so the catch block can fall back to the same cached
        // value.
        var lclCache = Helper.TransmissionConfigCacheHelper.localTransmissionConfigCache;

        // UnAuthorizedDeviceRegException is not caught here, so a server request to re-register
        // always reaches the caller. Every other failure is logged and falls back to the local
        // cache.
        try
        {
            // A forced refresh, or a cache missing its group key or rule key, requests the Default
            // config from the server. Otherwise the memory cache is tried first, then the server
            // with the cached keys.
            if (forceRefresh ||
                lclCache == null ||
                string.IsNullOrEmpty(lclCache.ConfigurationGroupKey) ||
                string.IsNullOrEmpty(lclCache.TransmissionConfiguration?.RuleKey))
            {
                transmissionConfigRequest.ConfigType = TransmissionConfigType.Default;
            }
            else
            {
                SDKLogger.Debug("Trying to get the transmission config from cache.");

                // On a cache hit the config is returned with ShouldUseCache set and no server call
                // is made.
                var cachedTxConfigInfo = CachePolicy.Instance.GetCachedTransmissionConfigurationRoot();
                if (cachedTxConfigInfo != null)
                {
                    cachedTxConfigInfo.ShouldUseCache = true;
                    SDKLogger.Debug("Loaded the Transmission config from cache.");
                    return cachedTxConfigInfo;
                }

                // lclCache is non-null here because of the branch condition.
                transmissionConfigRequest.ConfigGroupId = lclCache?.ConfigurationGroupKey;
                transmissionConfigRequest.ConfigRuleKey = lclCache?.TransmissionConfiguration?.RuleKey;
            }

            SDKLogger.Debug("Unable to load Transmission config from cache. Trying to get Transmission config from the server.");

            // Call the service to get the transmission config result
            var transmissionConfigInfoResult = await GetTransmissionConfigInfoResult(clientConfiguration, token, transmissionConfigRequest, clientProxy);

            //On Tx service failure, load cache config to avoid exception
            transmissionConfigInfoResult ??= lclCache?.TransmissionConfiguration != null ? lclCache : null;

            // Return the tranmission profile with the service response data
            var result = Helper.TransmissionConfigCacheHelper.AddOrUpdateTransmissionConfigCache(transmissionConfigInfoResult);
            return result.TransmissionConfiguration;
        }
        catch (Exception ex) when (ex is not UnAuthorizedDeviceRegException)
        {
            SDKLogger.Error(ex.Message ?? "");

            // Loading Transmission Profile config from cache
            if (lclCache?.TransmissionConfiguration != null)
            {
                SDKLogger.Info("Loaded Transmission Configuration from the existing local cache for continuity.");
                var result = Helper.TransmissionConfigCacheHelper.AddOrUpdateTransmissionConfigCache(lclCache);
                return result.TransmissionConfiguration;
            }
        }

        // Null is returned only when the fetch failed and no cached TransmissionConfiguration
        // existed.
        return null;
    }

    /// <summary>
    /// Invokes the transmission config service to get the transmission config details
    /// </summary>
    /// <param name="clientConfiguration"> hold the application configurations</param>
    /// <param name="token">token negotiated with the registration service</param>
    /// <param name="transmissionConfigRequest">describes type of the transmission config request</param>
    /// <param name="clientProxy">internet proxy</param>
    /// <returns>returns the TransmissionConfigInfo object containing the transmission configuration info</returns>
    private async Task<TransmissionConfigInfo> GetTransmissionConfigInfoResult(ClientConfiguration clientConfiguration,
                                                       string token,
                                                       TransmissionConfigRequestBody transmissionConfigRequest,
                                                       ProxySettings clientProxy = null)
    {
        // One id is used per call. It is sent as a header and appears in the log line and in the
        // final exception message, so they can be matched.
        string correlationId = Guid.NewGuid().ToString();

        SDKLogger.Debug("Start calling the service via HTTP API.");

        try
        {
            // While a disable window from an earlier server error is cached, no request is sent.
            // This exception is rewrapped with the correlation id by the catch below.
            if (!this.ShouldRetryTxCnfg(out int disableTransmissionDurationInMinutes))
            {
                throw new InvalidResponseException($"Next Tx API call is disabled for {disableTransmissionDurationInMinutes} minutes.");
            }

            //Fetch Tx endpoint
            string apiUrl = Helper.DomainUrlConfigurationHelper.Instance.GetTxConfigUrl();

            // The client comes from the helper and is not disposed here; only the request message
            // is.
            HttpClient httpClient = Helper.HttpClientHelper.GetDefaultHttpClient(clientConfiguration, apiUrl, clientProxy);

            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, apiUrl))
            {
                Helper.HttpClientHelper.AddAuthorizationToken(request, token);

                request.Headers.Add("Correlation-ID", correlationId);
                request.Headers.Add("AuthType", "CertAuth");
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                SDKLogger.Info("TX service is called with CID:" + correlationId + ".");
                HttpResponseMessage response = await httpClient.PostAsJsonAsync(request, transmissionConfigRequest, new RetryEntities());
                // The body is read before the status checks because the 401 and error branches
                // parse it.
                string responseContent = await response.Content.ReadAsStringAsync();

                // 401 is checked before IsSuccessStatusCode. The order is: record any disable
                // window, then let a re-register code throw UnAuthorizedDeviceRegException, and
                // otherwise throw a retry exception.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    //Add Transmission Config Ctrl config to in-memory cache
                    if (Helper.JsonValidateHelper.TryParseJson(responseContent, out ApiErrorResponse apiErrorResponse))
                    {
                        AddTransmissionConfigCtrlToMemoryCache(apiErrorResponse);
                    }

                    //Validate for server request to reregister the device
                    ValidateResponseForUnAuthError(responseContent, response);

                    // Like every exception here except UnAuthorizedDeviceRegException, this is
                    // rewrapped by the catch below into a plain Exception carrying the correlation
                    // id.
                    throw new Exceptions.HttpRetryException($"Error Message: {response.StatusCode}");
                }

                if (response.IsSuccessStatusCode)
                {
                    // The token is cached only after a successful response.
                    Helper.HttpClientHelper.CacheToken(token);
                    TransmissionConfigInfo result = JsonConvert.DeserializeObject<TransmissionConfigInfo>(responseContent);
                    if (result?.TransmissionConfiguration != null)
                    {
                        SDKLogger.Info($"Received transmission config having RKey:{result.TransmissionConfiguration.RuleKey} and UseCache:{result.TransmissionConfiguration.ShouldUseCache}");

                        // The schema part arrives as a JSON string. It is parsed into
                        // SchemaConfiguration, and the string is cleared so only the parsed form
                        // remains.
                        if (!string.IsNullOrEmpty(result.TransmissionConfiguration.SchemaConfigurations))
                        {
                            result.TransmissionConfiguration.SchemaConfiguration = JsonConvert.DeserializeObject<DTO.Transmission.TransmissionConfiguration>(result.TransmissionConfiguration.SchemaConfigurations);
                            result.TransmissionConfiguration.SchemaConfigurations = null;
                        }
                    }

                    // This can be null when the body deserializes to nothing. The caller then
                    // falls back to the local cache.
                    return result;
                }
                else if (Retry.httpStatusCodes.Contains(response.StatusCode))
                {
                    throw new Exceptions.HttpRetryException($"Error Message: {response.StatusCode}");
                }
                else
                {
                    // Error bodies can also carry a disable window, which is recorded before the
                    // message is built.
                    if (Helper.JsonValidateHelper.TryParseJson(responseContent, out ApiErrorResponse? errResponse) && errResponse != null)
                    {
                        //Add Transmission Config Ctrl config to in-memory cache
                        AddTransmissionConfigCtrlToMemoryCache(errResponse);

                        StringBuilder errMessage = new StringBuilder();
                        // The Errors list wins over the single Error. Entries are joined without a
                        // separator, for example "Error Message: {code: 1, Message: a}{code: 2,
                        // Message: b}".
                        if (errResponse.Errors != null && errResponse.Errors.Any())
                        {
                            errMessage.Append("Error Message: ");
                            foreach (Entities.Error err in errResponse.Errors)
                            {
                                errMessage.Append(string.Format("{{code: {0}, Message: {1}}}", err.Code, err.Message));
                            }
                        }
                        else if (errResponse.Error != null)
                        {
                            errMessage.Append("Error Message: ");
                            errMessage.Append(string.Format("{{code: {0}, Message: {1}}}", errResponse.Error.Code, errResponse.Error.Message));
                        }
                        else
                        {
                            // A parsed body without error details gets the same message as an
                            // unparsable body.
                            throw new Exception($"API Response status code: {response.StatusCode}");
                        }

                        throw new Exception(errMessage.ToString());
                    }

                    throw new Exception($"API Response status code: {response.StatusCode}");
                }
            }
        }
        catch (Exception ex) when (ex is not UnAuthorizedDeviceRegException)
        {
            // Failures whose message contains the no-host text are reported with the no-internet
            // message; other messages are kept as they are.
            string exMsg = ex.Message.Contains(Exceptions.InternetProxyExceptionHandler.NO_HOST_KNOWN_ERROR) ? Exceptions.InternetProxyExceptionHandler.NO_INTERNET_EXCEPTION_MESSAGE : ex.Message;
            Exceptions.InternetProxyExceptionHandler.CheckForAndThrowProxySettingsException(clientConfiguration.UserProxy, ex);

            // The final message reads "TX service response failed with CID:<id>: <message>.".
            throw new Exception($"TX service response failed with CID:{correlationId}: {exMsg}.");
        }
    }

    /// <inheritdoc/>
    private void AddTransmissionConfigCtrlToMemoryCache(ApiErrorResponse apiErrorResponse)
    {
        if (apiErrorResponse == null)
        {
            return;
        }

        // The top-level value wins over the value nested in Error. If neither is present, nothing
        // is cached.
        int? disableTransmissionDurationInMinutes = apiErrorResponse.DisableTransmissionDurationInMinute ?? apiErrorResponse.Error?.DisableTransmissionDurationInMinute;

        if (disableTransmissionDurationInMinutes.HasValue)
        {
            CachePolicy.Instance.AddDisableTransmissionConfigCtrlToMemoryCache(disableTransmissionDurationInMinutes.Value);
        }
    }

    /// <inheritdoc/>
    private bool ShouldRetryTxCnfg(out int disableTransmissionDurationInMinutes)
    {
        // The out value stays 0 whenever a call is allowed.
        disableTransmissionDurationInMinutes = 0;

        DisableTransmissionControlConfig? cachedDisableTransmissionCtrlConfigInfo = CachePolicy.Instance.GetCachedTransmissionCtrlConfigInfo();

        if (cachedDisableTransmissionCtrlConfigInfo != null)
        {
            disableTransmissionDurationInMinutes = cachedDisableTransmissionCtrlConfigInfo.DisableTransmissionDurationInMinutes;
            // Any cached control config blocks the call for as long as CachePolicy returns it.
            return false;
        }

        return true;
    }

    /// <summary>
    /// Validate the response to assess if it is an un-authorized error, especially for device re-registration
    /// </summary>
    /// <param name="errorResponse">response from the server</param>
    /// <param name="response">response message</param>
    /// <returns>NA</returns>
    /// <exception cref="UnAuthorizedDeviceRegException">Explicit exception to host the server sent device registration flow request</exception>
    internal static void ValidateResponseForUnAuthError(string errorResponse, HttpResponseMessage response)
    {
        // An empty body means no server offset is persisted and no re-register check is made.
        if (string.IsNullOrEmpty(errorResponse))
        {
            return;
        }

        // parse the json to get the error code to distinguish un-authorized error with device re-registration
        if (Helper.JsonValidateHelper.TryParseJson(errorResponse, out AuthErrorResponse? authErrorResponse))
        {
            // if persisted, will add the offset to the system time
            Helper.ServerOffsetCacheHelper.Instance.PersistServerOffset(authErrorResponse);

            //check if the error code falls in the range of reregister
            if (authErrorResponse?.Error?.Code >= ReRegisterDeviceErrCodeStart &&
                authErrorResponse?.Error?.Code <= ReRegisterDeviceErrCodeEnd)
            {
                //log
                SDKLogger.Error($"The server has requested the device to be re-registered. ErrorCode={authErrorResponse?.Error?.Code}");

                // This is reached only for codes 10050 through 10099 inclusive; a missing code
                // compares false. The exception type passes through this class's catch filters to
                // the caller.
                throw new UnAuthorizedDeviceRegException($"Error Message: {response.StatusCode}");
            }
        }
    }
    #endregion
}
