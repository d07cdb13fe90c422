using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper
{
    /// <summary>
    /// To handle the logic for incrementing the upload count and also to check if the upload limit is exceeded for the day for a given schema ,app and priority
    /// 1.To increment the upload count , invoke the method 'IncrementUploadCount'
    /// 2.To check if the upload count is not exceeeded for the day , invoke the method 'UploadLimitExceeded' method
    /// </summary>
    public static class TransmissioUploadLimitHelper
    {
        /// <summary>
        /// A configured limit equal to this value counts as no limit, so both exceeded checks
        /// report false.
        /// </summary>
        const int NoUploadLimitNumber = 9999;
        /// <summary>
        /// Serializes the read-modify-write of the counter dictionaries in both increment methods.
        /// The read-only getters do not take it.
        /// </summary>
        private static object lockObject = new();
        /// <summary>
        /// Fixed for the life of the process. Jitter differs between processes but repeats for the
        /// same retryCount within one.
        /// </summary>
        private static int deviceRandomSeed = Guid.NewGuid().ToString().GetHashCode();

        /// <summary>
        /// To increment the upload count by 1.Note that,if there is no upload limit configured for that schema an app id, the method would do nothing
        /// </summary>
        /// <param name="schemaId">To identify the schemaId with which the given message is associated</param>
        /// <param name="applicationId">To identify the application id with which the given message is associated</param>
        /// <param name="priority">To identify the priority with which the given message is associated</param>
        public static int IncrementUploadCount(int schemaId,
            string applicationId, int priority)

        {
            try
            {
                // Without a daily limit nothing is counted and 0 is returned, so counters exist
                // only for limited schema and app pairs.
                if (TransmissionConfigurationFactory.Instance.GetUploadCountDailyLimit(schemaId, applicationId) == null) { return 0; }
                lock (lockObject)
                {
                    int uploadCount = 0;
                    // One counter per schema, application and priority, stored as
                    // "count::shortdate", for example "3::" followed by today's short date in the
                    // current culture.
                    var cacheKey = $"{schemaId}:{applicationId}:{priority}";

                    // The memory cache is tried first, then the persistent store. A missing store
                    // or failed load yields an empty dictionary.
                    var cachedUploadLimits = CachePolicy.Instance.GetCachedUploadLimits() ?? LoadCachedUploadLimits();
                    if (cachedUploadLimits == null) { cachedUploadLimits = new Dictionary<string, string>(); }
                    // If we already processed earlier, lets just add the upload count
                    var uploadCountExists = cachedUploadLimits.TryGetValue(cacheKey, out var counterData);
                    if (uploadCountExists)
                    {
                        if (!string.IsNullOrEmpty(counterData))
                        {
                            var counterTempData = counterData.Split("::");
                            // A value with no date part leaves uploadCount at 0, so the counter
                            // restarts at 1.
                            if (counterTempData.Length > 1) // We have saved counter with date , lets check the date and see if it is same
                            {
                                // Any difference in the short date string restarts the count, so
                                // yesterday's uploads never carry over.
                                if (counterTempData[1] != DateTime.Now.ToShortDateString()) // When today and stored date are different , then we need to reset the counter
                                {
                                    // An applicationId shorter than 8 characters throws here. The
                                    // outer catch logs it and returns 0 without writing the
                                    // counter.
                                    var applicationSubId = $"{schemaId}:{applicationId.Substring(0, 8)}:{priority}";
                                    SDKLogger.Info("Resetting the upload counter " + applicationSubId + " as date is changed");
                                    uploadCount = 0;
                                }
                                else // Current day upload count , Lets add for our calculation
                                {
                                    // An unparsable stored count falls back to 0, so the next
                                    // value written is 1.
                                    uploadCount = int.TryParse(counterTempData[0], out var storedCount) ? storedCount : 0;
                                }
                            }
                        }
                        // Pre-increment writes and returns the new total, e.g. a stored "4::today"
                        // becomes "5::today" and 5 is returned.
                        cachedUploadLimits[cacheKey] = $"{++uploadCount}::{DateTime.Now.ToShortDateString()}";


                    }
                    else
                    {
                        //add to memory
                        cachedUploadLimits.Add(cacheKey, $"{++uploadCount}::{DateTime.Now.ToShortDateString()}");
                    }



                    // The memory cache is updated before persisting, so a failed persist still
                    // leaves the in-memory count raised.
                    CachePolicy.Instance.AddUploadLimitsToMemoryCache(cachedUploadLimits);
                    // Persisting is optional. Without a subscriber the count lives only in memory,
                    // and persist errors are logged, not rethrown.
                    if (DataPersistentStorageSubscriber.OnCacheModification != null)
                    {
                        try
                        {
                            var serializedData = JsonConvert.SerializeObject(cachedUploadLimits);
                            DataPersistentStorageSubscriber.OnCacheModification?.Invoke(Constant.UploadLimits, serializedData);
                            SDKLogger.Debug("Persistent store is upserted with the new upload limit. " + serializedData);

                        }
                        catch (Exception ex)
                        {
                            SDKLogger.Error("Failed to upsert the persistent store with the new upload limit.", ex);
                        }
                    }

                    return uploadCount;
                }
            }
            catch (Exception ex)
            {
                SDKLogger.Error("Failed to increment the upload Count.", ex);
            }
            return 0;
        }

        /// <summary>
        /// Same scheme as IncrementUploadCount, but gated by the failed-upload limit and kept in
        /// the failed-upload memory cache.
        /// </summary>
        public static int IncrementFailedUploadCount(int schemaId,
            string applicationId, int priority)

        {
            try
            {
                if (TransmissionConfigurationFactory.Instance.GetFailedUploadCountDailyLimit(schemaId, applicationId) == null) { return 0; }
                lock (lockObject)
                {

                    // The ":fc" suffix keeps failed-upload keys distinct from upload-count keys.
                    var cacheKey = $"{schemaId}:{applicationId}:{priority}:fc";
                    var cachedUploadLimits = CachePolicy.GetCachedFailedUploadLimits() ?? LoadCachedFailedUploadLimits();

                    int uploadCount = 0;
                    if (cachedUploadLimits == null) { cachedUploadLimits = new Dictionary<string, string>(); }

                    // If we already processed earlier, lets just add the upload count
                    var uploadCountExists = cachedUploadLimits.TryGetValue(cacheKey, out var counterData);
                    if (uploadCountExists)
                    {
                        if (!string.IsNullOrEmpty(counterData))
                        {
                            var counterTempData = counterData.Split("::");
                            if (counterTempData.Length > 1) // We have saved counter with date , lets check the date and see if it is same
                            {
                                if (counterTempData[1] != DateTime.Now.ToShortDateString()) // When today and stored date are different , then we need to reset the counter
                                {
                                    var applicationSubId = $"{schemaId}:{applicationId.Substring(0, 8)}:{priority}";
                                    SDKLogger.Info("Resetting the failed upload counter " + applicationSubId + " as date is changed");
                                    uploadCount = 0;
                                }
                                else // Current day upload count , Lets add for our calculation
                                {
                                    uploadCount = int.TryParse(counterTempData[0], out var storedCount) ? storedCount : 0;
                                }
                            }
                        }
                        cachedUploadLimits[cacheKey] = $"{++uploadCount}::{DateTime.Now.ToShortDateString()}";
                    }
                    else
                        cachedUploadLimits.Add(cacheKey, $"{++uploadCount}::{DateTime.Now.ToShortDateString()}"); //add to memory

                    CachePolicy.Instance.AddFailedUploadLimitsToMemoryCache(cachedUploadLimits);
                    if (DataPersistentStorageSubscriber.OnCacheModification != null)
                    {
                        try
                        {
                            var serializedData = JsonConvert.SerializeObject(cachedUploadLimits);
                            DataPersistentStorageSubscriber.OnCacheModification?.Invoke(Constant.UploadLimits, serializedData);
                            SDKLogger.Debug("Persistent store is upserted with the new failed upload limit. " + serializedData);

                        }
                        catch (Exception ex)
                        {
                            SDKLogger.Error("Failed to upsert the persistent store with the new failed upload limit.", ex);
                        }
                    }
                    return uploadCount;

                }
            }
            catch (Exception ex)
            {
                SDKLogger.Error("Failed to increment the failed upload Count.", ex);
            }
            return 0;
        }

        /// <summary>
        /// Returns (exceeded, retry count). It is exceeded only when a positive maximum is
        /// configured and RetryCount is strictly above it. With a maximum of 3 this is true from a
        /// RetryCount of 4, and a maximum of 0 or less means no cap.
        /// </summary>
        public static (bool, int) RetryAttemptExceeded(MessageBase message, int schemaId, string appId, int priority)
        {
            if (message.RetryCount > 0)
            {
                var maxRetryAttempts = TransmissionConfigurationFactory.Instance.GetMaxRetryAttempts(schemaId, appId, priority);
                if (maxRetryAttempts > 0 && message.RetryCount >= 0 && message.RetryCount > maxRetryAttempts)
                {
                    return (true, message.RetryCount);
                }
            }
            return (false, message.RetryCount);
        }



        /// <summary>
        /// The delay rises linearly from minDelay toward maxDelay with retryCount/totalAttempts, is
        /// scaled by jitter and clamped to [minDelay, maxDelay]. Example: min 1000, max 5000,
        /// attempt 2 of 4 gives 3000 before jitter, so 1500 to 4500, and 1500 is then kept.
        /// </summary>
        public static int GetRetryDelay(int minDelay, int maxDelay, int totalAttempts, int retryCount)
        {
            // Seeding with the process seed plus retryCount makes each attempt's factor repeatable
            // within a process.
            var random = new Random(deviceRandomSeed + retryCount);
            double randomFactor = random.NextDouble() + 0.5; // Generates a value between 0.5 and 1.5

            double retryPercentage = (double)retryCount / totalAttempts;

            double delay = (minDelay + (maxDelay - minDelay) * retryPercentage) * randomFactor;

            // The clamp means jitter can never push the delay below minDelay or above maxDelay.
            return Math.Max(minDelay, Math.Min((int)Math.Round(delay), maxDelay));
        }

        /// <summary>
        /// Read-only view of the counter. It returns 0 when the entry is missing, from another day,
        /// undated or unparsable, and it does not take the lock.
        /// </summary>
        private static int GetUploadCount(int schemaId,
          string applicationId, int priority)
        {
            try
            {
                var cacheKey = $"{schemaId}:{applicationId}:{priority}";

                var cachedUploadLimits = CachePolicy.Instance.GetCachedUploadLimits() ?? LoadCachedUploadLimits();
                var uploadCountExists = cachedUploadLimits.TryGetValue(cacheKey, out var counterData);
                if (uploadCountExists && !string.IsNullOrEmpty(counterData))
                {
                    var counterTempData = counterData.Split("::");
                    if (counterTempData.Length > 1)
                    {
                        // We have saved counter with date , lets check the date and see if it is same

                        if (counterTempData[1] != DateTime.Now.ToShortDateString())
                        {
                            // When today and stored date are different , then we need to reset the counter
                            return 0;
                        }

                        // Current day upload count , Lets add for our calculation
                        return int.TryParse(counterTempData[0], out var count) ? count : 0;
                    }
                    return 0;
                }
            }
            catch
            {
                // On any error the count reads as 0, which the exceeded check treats as under the
                // limit.
                SDKLogger.Error("Failed to get the upload count from the persistent store.");
            }
            return 0;
        }

        public static int GetFailedUploadCount(int schemaId,
            string applicationId, int priority)
        {
            try
            {

                var cacheKey = $"{schemaId}:{applicationId}:{priority}:fc";
                var cachedUploadLimits = CachePolicy.GetCachedFailedUploadLimits() ?? LoadCachedFailedUploadLimits();

                var uploadCountExists = cachedUploadLimits.TryGetValue(cacheKey, out var counterData);
                if (uploadCountExists && !string.IsNullOrEmpty(counterData))
                {
                    var counterTempData = counterData.Split("::");
                    if (counterTempData.Length > 1)
                    {
                        // We have saved counter with date , lets check the date and see if it is same

                        if (counterTempData[1] != DateTime.Now.ToShortDateString())
                        {
                            // When today and stored date are different , then we need to reset the counter
                            return 0;
                        }

                        // Current day upload count , Lets add for our calculation
                        return int.TryParse(counterTempData[0], out var count) ? count : 0;
                    }
                    return 0;
                }
            }
            catch
            {
                SDKLogger.Error("Failed to get the upload failed count from the persistent store.");
            }
            return 0;
        }





        /// <summary>
        /// Returns (exceeded, action key, current count). No config, no count or the 9999 value
        /// returns (false, 1, 0) without reading the counter; 1 is the key
        /// UploadFailedLimitExdException maps to FailureIgnore. Otherwise exceeded means count
        /// &gt;= limit, e.g. limit 10 blocks once 10 uploads were counted today.
        /// </summary>
        public static (bool, int, int) UploadLimitExceeded(int schemaId, string appId, int priority)
        {
            var uploadCount = 0;
            var uploadLimitData = TransmissionConfigurationFactory.Instance.GetUploadCountDailyLimit(schemaId, appId);
            if (uploadLimitData is null || uploadLimitData.UploadCount is null || uploadLimitData.UploadCount == NoUploadLimitNumber) { return (false, 1, uploadCount); }
            uploadCount = GetUploadCount(schemaId, appId, priority);
            return (uploadCount >= uploadLimitData.UploadCount, uploadLimitData.QuotaTransmissionActionKey.Value, uploadCount);
        }
        /// <summary>
        /// Same rules as UploadLimitExceeded, using the failed-upload limit, counter and action
        /// key.
        /// </summary>
        public static (bool, int, int) UploadFailedLimitExceeded(int schemaId, string appId, int priority)
        {
            var uploadCount = 0;
            var uploadLimitData = TransmissionConfigurationFactory.Instance.GetFailedUploadCountDailyLimit(schemaId, appId);
            if (uploadLimitData is null || uploadLimitData.FailedUploadCount is null || uploadLimitData.FailedUploadCount == NoUploadLimitNumber) { return (false, 1, uploadCount); }
            uploadCount = GetFailedUploadCount(schemaId, appId, priority);
            return (uploadCount >= uploadLimitData.FailedUploadCount, uploadLimitData.FailedQuotaTxActionKey.Value, uploadCount);
        }

        /// <summary>
        /// Reads the persistent store through the GetCache subscriber. A missing subscriber, empty
        /// data or a parse failure yields an empty dictionary, and nothing is put in the memory
        /// cache here.
        /// </summary>
        private static Dictionary<string, string> LoadCachedUploadLimits()
        {
            try
            {
                var serializedDataString = DataPersistentStorageSubscriber.GetCache?.Invoke(Constant.UploadLimits);
                if (!string.IsNullOrEmpty(serializedDataString))
                {

                    return JsonConvert.DeserializeObject<Dictionary<string, string>>(serializedDataString);

                }


            }
            catch (Exception exc)
            {


                SDKLogger.Error("Failed to load cached upload limits.", exc);
            }
            return new Dictionary<string, string>();
        }


        /// <summary>
        /// Reads the same Constant.UploadLimits entry as LoadCachedUploadLimits. Failed counters
        /// are told apart only by the ":fc" key suffix.
        /// </summary>
        private static Dictionary<string, string> LoadCachedFailedUploadLimits()
        {
            try
            {
                var serializedDataString = DataPersistentStorageSubscriber.GetCache?.Invoke(Constant.UploadLimits);
                if (!string.IsNullOrEmpty(serializedDataString))
                {

                    return JsonConvert.DeserializeObject<Dictionary<string, string>>(serializedDataString);

                }


            }
            catch (Exception exc)
            {


                SDKLogger.Error("Failed to load cached failed upload limits.", exc);
            }
            return new Dictionary<string, string>();
        }
    }

}
