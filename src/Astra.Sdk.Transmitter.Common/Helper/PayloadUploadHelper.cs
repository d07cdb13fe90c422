/*
 * Supports payload uploads with a per-day retry counter, a mapping from upload outcomes to log
 * tags, retry settings read from configuration, and formatted request and response log lines. The
 * counter is stored through DataPersistentStorageSubscriber under a key the caller chooses, in the
 * form '<UTC short date>::<count>'. ShouldRetryToUploadPayload reads the counter,
 * UpdateRetryCountForPayloadUpload writes it, and a stored date other than today counts as a fresh
 * day. GetRetryEntities builds the settings that HttpClientExtension.PostAsJsonAsync uses to
 * choose between a single send and retried sends.
 */
using System;
using Newtonsoft.Json.Linq;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;
using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission;
using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using Torritix.Astra.Sdk.Transmitter.Common.Metadata;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper
{
    public class PayloadUploadHelper
    {
        /// <summary>
        /// Separates the date part from the count part of a stored retry counter.
        /// </summary>
        const string SplitRetryCountString = "::";

        const string TransmissionRetryLaterMsg = "TXAction:Retry Later";
        const string TransmissionFailureIgnoreMsg = "TXAction:Ignore";
        const string TransmissionFailureImmediatelyMsg = "TXAction:Retry Immediately";
        const string TransmissionSuccessMsg = "TXAction:Success";
        const string TransmissionDeviceReregisterMsg = "TX:DeviceReregister";

        public static bool ShouldRetryToUploadPayload(string retryCounterKeyName, int maxRetryCount)
        {
            var retryCounter = DataPersistentStorageSubscriber.GetCache(retryCounterKeyName);
            if (retryCounter != null)
            {
                var retryCount = int.Parse(retryCounter.Split(SplitRetryCountString)[1]);
                retryCount++;
                // Blocks only when the stored date is today and one more attempt would exceed the
                // maximum. With max 3, 'today::3' becomes 4 and returns false, while 'today::2' or
                // any earlier date returns true.
                if ((retryCounter.Split(SplitRetryCountString)[0] == DateTime.UtcNow.ToShortDateString()) && retryCount > maxRetryCount)
                {
                    return false;
                }
            }
            return true;
        }

        public static void UpdateRetryCountForPayloadUpload(string retryCounterKeyName, int maxRetryCount)
        {
            try
            {
                // Starting at 1 means a missing counter or one from an earlier day restarts at one
                // attempt. A same-day value such as 'today::2' is rewritten as 'today::3'.
                var retryCount = 1;
                var retryCounter = DataPersistentStorageSubscriber.GetCache(retryCounterKeyName);
                if (retryCounter != null)
                {
                    if (retryCounter.Split(SplitRetryCountString)[0] == DateTime.UtcNow.ToShortDateString())
                    {
                        retryCount = int.Parse(retryCounter.Split(SplitRetryCountString)[1]);
                        retryCount++;
                    }
                }
                DataPersistentStorageSubscriber.OnCacheModification(retryCounterKeyName, DateTime.UtcNow.ToShortDateString() + SplitRetryCountString + retryCount.ToString());
            }
            catch (Exception ex)
            {
                // Storage and parse errors are logged and not rethrown.
                SDKLogger.Error("Failed to update retry count", ex, LoggerComponentName.TXSDK);
            }
        }

        public static string GetTrasmissionAction(TransmissionActionResult actionResult)
        {
            switch (actionResult)
            {
                case TransmissionActionResult.FailureRetryLater:
                    return TransmissionRetryLaterMsg;
                case TransmissionActionResult.FailureIgnore:
                    return TransmissionFailureIgnoreMsg;
                case TransmissionActionResult.FailureRetryImmediately:
                    return TransmissionFailureImmediatelyMsg;
                case TransmissionActionResult.Success:
                    return TransmissionSuccessMsg;
                case TransmissionActionResult.DeviceReregister:
                    return TransmissionDeviceReregisterMsg;
                // Any value not listed maps to the retry-later tag.
                default:
                    return TransmissionRetryLaterMsg;
            }
        }

        public static void GetRetryEntities(int schemaId, string applicationId, out RetryEntities retryEntities)
        {
            retryEntities = new RetryEntities();
            HttpPollyRetryPolicy httpPollyRetryPolicy = TransmissionConfigurationFactory.Instance.GetHttpPollyRetryPolicy(schemaId, applicationId);
            // Retries are turned on only when a policy exists, its enable flag is true and its
            // count is positive. A missing policy or a disabled flag sets DisableRetry.
            if (httpPollyRetryPolicy != null)
            {
                var retryEnabled = httpPollyRetryPolicy.HttpRetryEnabled;
                if (retryEnabled == true)
                {
                    // extract retry entities
                    int waitAndRetryMaxRetryCount = httpPollyRetryPolicy.HttpRetryCount.Value;
                    // With the flag on, both counts are read through .Value, so both must be set.
                    int waitAndRetryExponentialValue = httpPollyRetryPolicy.HttpRetryExpValue.Value;
                    if (waitAndRetryMaxRetryCount > 0)
                    {
                        retryEntities.DisableRetry = false;
                        retryEntities.WaitandRetryExponentialvalue = waitAndRetryExponentialValue;
                        retryEntities.WaitandRetryMaxRetryCount = waitAndRetryMaxRetryCount;
                    }
                    // This return also covers a count of zero or less, which leaves retryEntities
                    // as constructed rather than setting DisableRetry.
                    return;
                }
            }
            retryEntities.DisableRetry = true;
        }

        public static void LogPayloadRequestMessage(PayloadType payloadType, MessageBase message,
            EventProfile eventProfile, ApplicationProfile appProfile, string correlationId, string addMessage = "")
        {
            // A message with RetryCount 2 logs 'Act:Retry(2)', and a first attempt logs
            // 'Act:Request'.
            string requestType = message.RetryCount > 0 ? $"Retry({message.RetryCount})" : "Request";
            string requestMessage = $"Act:{requestType}, Type:{payloadType}, RC:{message.ToRouteInfo()}, App:{appProfile.ToAppShortInfo()}, CID:{correlationId}, TID:{eventProfile.TelemetryID}{addMessage}";
            SDKLogger.Info(requestMessage, LoggerComponentName.TXSDK);
        }

        public static void LogPayloadResponseMessage(string payloadType, MessageBase message,
            EventProfile eventProfile, ApplicationProfile applicationProfile, UploadResult eventResult, int uploadCount, int failedUploadCount)
        {
            // The status text uses the result's Success flag, while the branches below test
            // TransmissionAction. A retry-later result of 30 minutes reads 'Failed, TXAction:Retry
            // Later(30min)'.
            string responseType = eventResult.Success ? "Success" : "Failed, " + GetTrasmissionAction(eventResult.TransmissionAction);
            if (eventResult.TransmissionAction == TransmissionActionResult.FailureRetryLater)
            {
                responseType += $"({eventResult.RetryDurationInMinutes}min)";
            }
            var responseMessage = $"Act:Response, Type:{payloadType}, Status:{responseType}, RC:{message.ToRouteInfo()}, App:{applicationProfile.ToAppShortInfo()}, TID:{eventProfile.TelemetryID}";
            if (eventResult.TransmissionAction == TransmissionActionResult.Success)
            {
                responseMessage += $", Took:{eventResult.ApiResponseTime}(ms)";
                // Daily totals appear only when they are non-zero.
                if (uploadCount != 0)
                {
                    responseMessage += $", DailyPass:{uploadCount}";
                }
            }
            else
            {
                responseMessage += $", ErrType:{eventResult.TransmissionErrorType}";
                if (failedUploadCount != 0)
                {
                    responseMessage += $", DailyFails:{failedUploadCount}";
                }
            }
            SDKLogger.Info(responseMessage, LoggerComponentName.TXSDK);
        }
    }
}
