using System.Net;
using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Exceptions;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using Torritix.Astra.Sdk.Transmitter.Common.MessageClient;
using Torritix.Astra.Sdk.Transmitter.Common.Metadata;
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;

namespace Torritix.Astra.Sdk.Transmitter.Common.Intake;

/// <summary>
/// Base of the intake proxies: turns the intake replies and failures into results and typed exceptions
/// </summary>
public abstract class IntakeProxyBase
{
    /// <summary>
    /// Validates the intake response
    /// </summary>
    /// <param name="message">message that was uploaded</param>
    /// <param name="appProfile">application profile of the message</param>
    /// <param name="schemaMessage">route info of the message</param>
    /// <param name="response">response message</param>
    /// <param name="apiResponse">response body</param>
    /// <returns>the upload response on success</returns>
    protected static ApiUploadRepsonse ValidateResponse(Message message, ApplicationProfile appProfile, string schemaMessage,
        HttpResponseMessage response, string apiResponse)
    {
        if (response.IsSuccessStatusCode)
        {
            HttpClientHelper.CacheToken(message.Token);
            apiResponse.TryParseJson(out ApiUploadResult uploadResult);
            SDKLogger.Info($"Intake upload succeeded for RC:{schemaMessage}.");
            return new ApiUploadRepsonse { IsSuccess = true, ForceConfigRefresh = uploadResult?.ForceConfigRefresh == 1 };
        }

        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            // keeps the server offset, and throws UnAuthorizedDeviceRegException when the server asks to re-register the device
            TransmissionConfigProxy.ValidateResponseForUnAuthError(apiResponse, response);
            throw new Exceptions.HttpRetryException($"Error Message: {response.StatusCode}");
        }

        apiResponse.TryParseJson(out ApiErrorResponse errorResponse);
        string statusCode = ((int)response.StatusCode).ToString();
        string errorMessage = errorResponse?.Error?.Message ?? errorResponse?.Errors?.FirstOrDefault()?.Message ?? response.ReasonPhrase;

        if (response.StatusCode == HttpStatusCode.FailedDependency)
        {
            int? disableDurationInMinutes = errorResponse?.DisableTransmissionDurationInMinute ?? errorResponse?.Error?.DisableTransmissionDurationInMinute;
            if (disableDurationInMinutes.HasValue)
            {
                string key = $"{message.SchemaId}/{appProfile.ApplicationId}";
                CachePolicy.Instance.AddDisableApiToMemoryCache(key, disableDurationInMinutes.Value);
                DisableTransmissionCacheHelper.AddCacheConfig(key, disableDurationInMinutes.Value);
            }

            throw new ServiceDisabledException(statusCode, errorMessage);
        }

        if (Retry.httpStatusCodes.Contains(response.StatusCode))
        {
            throw new Exceptions.HttpRetryException($"Error Message: {response.StatusCode}");
        }

        throw new InvalidResponseException(statusCode, errorMessage);
    }

    /// <summary>
    /// Logs the failure and turns the network failures into NoInternetException or ProxySettingException
    /// </summary>
    /// <param name="ex">failure</param>
    /// <param name="schemaMessage">route info of the message</param>
    /// <param name="telemetryId">telemetry id</param>
    /// <param name="correlationId">correlation id</param>
    /// <param name="configuration">client configuration</param>
    protected static void HandleException(Exception ex, string schemaMessage, string telemetryId, string correlationId, ClientConfiguration configuration)
    {
        SDKLogger.Error($"Intake upload failed for RC:{schemaMessage}, TID:{telemetryId}, CID:{correlationId}.", ex);
        InternetProxyExceptionHandler.CheckForAndThrowProxySettingsException(configuration.UserProxy, ex);
    }
}
