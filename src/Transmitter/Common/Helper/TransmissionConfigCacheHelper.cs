/*
 * Keeps one static transmission configuration record in step with persistent storage and the
 * in-memory cache policy. LoadTransmissionCacheConfig restores the record from the storage reader
 * callback and re-registers it with the memory cache if it has not expired.
 * AddOrUpdateTransmissionConfigCache merges configuration received from the service into that
 * record, registers it with the memory cache and writes the whole record back as JSON.
 */
using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper;

public class TransmissionConfigCacheHelper
{
    private const string PersistentStorageKeyName = "TXConfigurationv1";
    /// <summary>
    /// Shared by both methods; it starts as an empty record and can be replaced wholesale by the
    /// load step.
    /// </summary>
    public static TransmissionConfigInfo? localTransmissionConfigCache = new TransmissionConfigInfo();

    /// <summary>
    /// Init transmission config cache
    /// </summary>
    public static void LoadTransmissionCacheConfig()
    {
        try
        {
            // Get Transmission Config Cache
            if (DataPersistentStorageSubscriber.GetCache != null)
            {
                var cacheValue = DataPersistentStorageSubscriber.GetCache.Invoke(PersistentStorageKeyName);
                if (!string.IsNullOrEmpty(cacheValue))
                {
                    // Replaces the default record; a stored JSON null leaves the field null, which
                    // AddOrUpdateTransmissionConfigCache handles by creating a new record.
                    localTransmissionConfigCache = JsonConvert.DeserializeObject<TransmissionConfigInfo>(cacheValue);

                    if (localTransmissionConfigCache != null )
                    {
                        var localTransmissionConfigCacheValue = localTransmissionConfigCache.TransmissionConfiguration;
                        // An expired entry stays in the field but is not put in the memory cache.
                        if (localTransmissionConfigCacheValue != null &&
                            localTransmissionConfigCacheValue.ExpiryDateTime > DateTime.Now)
                        {
                            // The cache time becomes the minutes left until the stored expiry, so
                            // the memory entry ends at the original moment: an expiry 30 minutes
                            // away yields 30.
                            localTransmissionConfigCacheValue.CacheTimeInMinutes =
                                (localTransmissionConfigCacheValue.ExpiryDateTime - DateTime.Now).TotalMinutes;
                            CachePolicy.Instance.AddTransmissionConfigToMemoryCache(localTransmissionConfigCacheValue);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            SDKLogger.Error($"Failed to load local transmission cache.", ex, LoggerComponentName.TXSDK);
        }
    }
    /// <summary>
    /// Update transmission config cache
    /// </summary>
    /// <param name="config">Transmission Config Cache info</param>
    /// <returns>Updated transmission config cache</returns>
    public static TransmissionConfigInfo AddOrUpdateTransmissionConfigCache(TransmissionConfigInfo config)
    {
        bool shouldLogMessage = false;
        if (config == null)
        {
            throw new Exception("Transmission configurations have not loaded from api.");
        }

        if (localTransmissionConfigCache == null)
            localTransmissionConfigCache = new TransmissionConfigInfo();

        // A group key brings over the key and enable flag, takes the inner configuration only if
        // none is held yet, and marks the record for persisting.
        if (!string.IsNullOrEmpty(config.ConfigurationGroupKey))
        {
            shouldLogMessage = true;
            localTransmissionConfigCache.ConfigurationGroupKey = config.ConfigurationGroupKey;
            localTransmissionConfigCache.Enable = config.Enable;
            localTransmissionConfigCache.TransmissionConfiguration ??= config.TransmissionConfiguration;
        }
        // A cached configuration refreshes the held one in place, resetting expiry to now plus the
        // new cache time and copying four settings; this branch does not mark the record for
        // persisting, so the change reaches storage only when a group key also arrived.
        if (config.TransmissionConfiguration != null &&
            config.TransmissionConfiguration.ShouldUseCache &&
            localTransmissionConfigCache.TransmissionConfiguration != null)
        {
            localTransmissionConfigCache.TransmissionConfiguration.ExpiryDateTime =
                        DateTime.Now.AddMinutes(config.TransmissionConfiguration.CacheTimeInMinutes);

            localTransmissionConfigCache.TransmissionConfiguration.ShouldUseCache = config.TransmissionConfiguration.ShouldUseCache;
            localTransmissionConfigCache.TransmissionConfiguration.CacheTimeInMinutes = config.TransmissionConfiguration.CacheTimeInMinutes;
            localTransmissionConfigCache.TransmissionConfiguration.RuleKey = config.TransmissionConfiguration.RuleKey;
            localTransmissionConfigCache.TransmissionConfiguration.Enable = config.TransmissionConfiguration.Enable;

            CachePolicy.Instance.AddTransmissionConfigToMemoryCache(localTransmissionConfigCache.TransmissionConfiguration);
        }
        else if (config.TransmissionConfiguration != null &&
                    !config.TransmissionConfiguration.ShouldUseCache)
        {
            // The held configuration is replaced by the incoming object, so setting the expiry
            // also changes the caller's object.
            shouldLogMessage = true;
            localTransmissionConfigCache.TransmissionConfiguration = config.TransmissionConfiguration;
            localTransmissionConfigCache.TransmissionConfiguration.ExpiryDateTime =
                            DateTime.Now.AddMinutes(config.TransmissionConfiguration.CacheTimeInMinutes);

            CachePolicy.Instance.AddTransmissionConfigToMemoryCache(config.TransmissionConfiguration);
        }

        //Persist in Local Cache 
        if (DataPersistentStorageSubscriber.OnCacheModification != null & shouldLogMessage)
        {
            // Runs only when the record was marked above and a writer callback exists; a failure
            // is logged and the record is still returned.
            try
            {
                SDKLogger.Debug($"Received new entry for TX cache with value : {config}.", LoggerComponentName.TXSDK);
                string localCacheValue = JsonConvert.SerializeObject(localTransmissionConfigCache);
                DataPersistentStorageSubscriber.OnCacheModification.Invoke(PersistentStorageKeyName, localCacheValue);
                SDKLogger.Info($"TX local cache is upserted", LoggerComponentName.TXSDK);
            }
            catch (Exception ex)
            {
                SDKLogger.Error($"Failed to upsert TX cache.", ex, LoggerComponentName.TXSDK);
            }
        }

        // The shared static record is returned by reference, so callers that change it change the
        // cache.
        return localTransmissionConfigCache;
    }
}
