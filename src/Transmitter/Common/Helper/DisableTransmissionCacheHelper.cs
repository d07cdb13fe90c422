using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper;

/// <summary>
/// Keeps the disable periods of the API calls across restarts, through the persistent storage
/// </summary>
public static class DisableTransmissionCacheHelper
{
    private const string PersistentStorageKeyName = "DisableTXConfigv1";
    private static readonly object LockObj = new();

    /// <summary>
    /// Loads the unexpired disable periods back into the memory cache for their remaining minutes
    /// </summary>
    public static void LoadDisableTransmissionCacheConfig()
    {
        try
        {
            foreach (var config in GetCacheConfigs().Where(c => c.ExpiryDateTime > DateTime.Now))
            {
                CachePolicy.Instance.AddDisableApiToMemoryCache(config.Id, (config.ExpiryDateTime - DateTime.Now).TotalMinutes);
            }
        }
        catch (Exception ex)
        {
            SDKLogger.Error("Failed to load the disable transmission cache.", ex, LoggerComponentName.TXSDK);
        }
    }

    /// <summary>
    /// Stores a disable period
    /// </summary>
    /// <param name="key">Cache key</param>
    /// <param name="durationInMinutes">Disable period in minutes</param>
    public static void AddCacheConfig(string key, double durationInMinutes)
    {
        UpdateCacheConfigs(configs =>
        {
            configs.RemoveAll(c => c.Id == key);
            configs.Add(new DisableTransmissionConfiguration { Id = key, ExpiryDateTime = DateTime.Now.AddMinutes(durationInMinutes) });
        });
    }

    /// <summary>
    /// Drops a disable period from the storage
    /// </summary>
    /// <param name="key">Cache key</param>
    public static void RemoveCacheConfig(string key)
    {
        UpdateCacheConfigs(configs => configs.RemoveAll(c => c.Id == key));
    }

    private static List<DisableTransmissionConfiguration> GetCacheConfigs()
    {
        var cacheValue = DataPersistentStorageSubscriber.GetCache?.Invoke(PersistentStorageKeyName);
        return string.IsNullOrEmpty(cacheValue)
            ? new List<DisableTransmissionConfiguration>()
            : JsonConvert.DeserializeObject<List<DisableTransmissionConfiguration>>(cacheValue) ?? new List<DisableTransmissionConfiguration>();
    }

    private static void UpdateCacheConfigs(Action<List<DisableTransmissionConfiguration>> update)
    {
        if (DataPersistentStorageSubscriber.OnCacheModification == null)
        {
            return;
        }

        try
        {
            lock (LockObj)
            {
                var configs = GetCacheConfigs();
                update(configs);
                DataPersistentStorageSubscriber.OnCacheModification.Invoke(PersistentStorageKeyName, JsonConvert.SerializeObject(configs));
            }
        }
        catch (Exception ex)
        {
            SDKLogger.Error("Failed to update the disable transmission cache.", ex, LoggerComponentName.TXSDK);
        }
    }
}
