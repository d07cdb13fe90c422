/*
 * Wraps one process-wide IMemoryCache behind a lazily created singleton and stores entries under
 * fixed keys: API-disable windows, the transmission configuration, upload limits, a JWT token and
 * a transmission-disable control record. Each Add method gives its entry an absolute expiry and a
 * cancellation token that fires after the same span, so the entry leaves the cache after its
 * time-to-live by either route. Get methods return null when the key is absent or expired; the
 * token getter returns an empty string instead. Because the cache field is static, the instance
 * methods and the static getter all read the same store.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;
using System.Threading;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO
{
    /// <summary>
    /// CachePolicy is a specific memory cache mechanism for the Transmission in-memory records. If application is not closed then cache value is persistent for faster performance, cached records will be only flushed when 1) cache time expires 2) application is closed
    /// </summary>
    public sealed class CachePolicy
    {
        /// <summary>
        /// Taken only while the singleton does not yet exist; later reads of Instance skip the
        /// lock.
        /// </summary>
        private static readonly object LockObj = new();
        private static CachePolicy? instance = null;

        /// <summary>
        /// Gets a value indicating get instance of CachePolicy.
        /// </summary>
        public static CachePolicy Instance
        {
            get
            {
                // Checked outside the lock so calls after creation avoid locking, and checked
                // again inside it so two threads racing on first access create only one instance.
                if (instance == null)
                {
                    lock (LockObj)
                    {
                        if (instance == null)
                        {
                            instance = new CachePolicy();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating MemoryCache.
        /// </summary>
        private static IMemoryCache? MemoryCache { get; } = new MemoryCache(new MemoryCacheOptions());

        /// <summary>
        /// Adds the disable API configuration to the cache under the given key, with its expiry time.
        /// </summary>
        /// <param name="strKey">Cache key.</param>
        /// <param name="durationToDisableCallToAPI">Time in min.</param>
        public void AddDisableApiToMemoryCache(string strKey, double durationToDisableCallToAPI)
        {
            // The stored record holds only the duration and leaves its key property unset, so the
            // cache key alone identifies which window it is.
            DisableApiConfiguration disableApiConfiguration = new() { DisableNextAPICallDurationInMin = durationToDisableCallToAPI };

            // Example: a duration of 30 makes the entry expire 30 minutes from now, both by
            // absolute time and by the token below. A negative duration makes the
            // CancellationTokenSource constructor throw before anything is cached.
            var timeToLive = TimeSpan.FromMinutes(durationToDisableCallToAPI);
            DateTime absoluteExpiration = DateTime.Now.Add(timeToLive);
            var cancellationTokenSource = new CancellationTokenSource(timeToLive);

            var cancellationChangeToken = new CancellationChangeToken(cancellationTokenSource.Token);
            var cacheEntryOptions = new MemoryCacheEntryOptions()
                .SetPriority(CacheItemPriority.Normal)
                .SetAbsoluteExpiration(absoluteExpiration)
                .AddExpirationToken(cancellationChangeToken)
                .RegisterPostEvictionCallback((key, value, reason, state) =>
                {
                    // Runs after any eviction of this entry, including expiry, and passes the
                    // evicted key to RemoveCacheConfig; a key that is not a string arrives there
                    // as null.
                    DisableTransmissionCacheHelper.RemoveCacheConfig(key as string);
                });

            // The entry is set only when the key is absent, so a second call during an active
            // window neither extends nor shortens it, and the options built above are discarded.
            if (MemoryCache.TryGetValue(strKey, out DisableApiConfiguration _) == false)
            {
                MemoryCache.Set(strKey, disableApiConfiguration, cacheEntryOptions);
            }
        }

        /// <summary>
        /// Gets cached metrics value
        /// </summary>
        /// <param name="key">Key of cached DisableApiConfiguration</param>
        /// <param name="appId">Application Id</param>
        /// <returns>value of cached DisableApiConfiguration</returns>
        public DisableApiConfiguration GetDisableApiConfiguration(string key, string appId)
        {
            if (MemoryCache != null)
            {
                // The lookup order sets precedence: the literal "glb" key overrides everything,
                // then the combined key, then the key alone. Example: key "k" with appId "a"
                // checks "glb", then "k/a", then "k", and returns the first hit.
                if (MemoryCache.TryGetValue("glb", out DisableApiConfiguration disableApiConfiguration))
                {
                    return disableApiConfiguration;
                }

                if (MemoryCache.TryGetValue($"{key}/{appId}", out disableApiConfiguration))
                {
                    return disableApiConfiguration;
                }

                if (MemoryCache.TryGetValue(key, out disableApiConfiguration))
                {
                    return disableApiConfiguration;
                }
            }
            // Null means none of the three keys holds an active disable window.
            return null;
        }

        /// <summary>
        /// Adds transmission config to the memory cache
        /// </summary>
        public void AddTransmissionConfigToMemoryCache(TransmissionConfigurationRoot transmissionConfiguration)
        {
            // CacheTimeInMinutes sets the lifetime. Unlike the disable-window methods, each call
            // replaces the stored configuration and restarts its expiry.
            var timeToLive = TimeSpan.FromMinutes(transmissionConfiguration.CacheTimeInMinutes);
            var absoluteExpiration = DateTime.Now.Add(timeToLive);
            var cancellationTokenSource = new CancellationTokenSource(timeToLive);

            var cancellationChangeToken = new CancellationChangeToken(cancellationTokenSource.Token);
            var cacheEntryOptions = new MemoryCacheEntryOptions()
                .SetPriority(CacheItemPriority.Normal)
                .SetAbsoluteExpiration(absoluteExpiration)
                .AddExpirationToken(cancellationChangeToken);

            // The key is the enum member's name, so the getter below must build it the same way to
            // find the entry.
            MemoryCache.Set(TransmissionConfigType.TransmissionConfig.ToString(), transmissionConfiguration, cacheEntryOptions);
        }

        /// <summary>
        /// Gets in-memory cached transmission config data
        /// </summary>
        /// <returns>Transmission config data</returns>
        public TransmissionConfigurationRoot GetCachedTransmissionConfigurationRoot()
        {
            if (MemoryCache != null)
            {
                if (MemoryCache.TryGetValue(TransmissionConfigType.TransmissionConfig.ToString(), out TransmissionConfigurationRoot transmissionConfiguration))
                {
                    return transmissionConfiguration;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds upload limits to the memory cache
        /// </summary>
        public void AddUploadLimitsToMemoryCache(Dictionary<string, string> uploadLimits)
        {
            // Upload limits live for a fixed 1440 minutes, which is 24 hours, whatever they
            // contain.
            var timeToLive = TimeSpan.FromMinutes(1440);
            var absoluteExpiration = DateTime.Now.Add(timeToLive);
            var cancellationTokenSource = new CancellationTokenSource(timeToLive);

            var cancellationChangeToken = new CancellationChangeToken(cancellationTokenSource.Token);
            var cacheEntryOptions = new MemoryCacheEntryOptions()
                .SetPriority(CacheItemPriority.Normal)
                .SetAbsoluteExpiration(absoluteExpiration)
                .AddExpirationToken(cancellationChangeToken);

            // This key is shared with AddFailedUploadLimitsToMemoryCache, so whichever of the two
            // runs last holds the value that both upload-limit getters return.
            MemoryCache.Set(Constant.UploadLimits, uploadLimits, cacheEntryOptions);
        }

        /// <summary>
        /// Gets cached upload limits
        /// </summary>
        public Dictionary<string, string> GetCachedUploadLimits()
        {
            if (MemoryCache != null)
            {
                if (MemoryCache.TryGetValue(Constant.UploadLimits, out Dictionary<string, string> uploadLimits))
                {
                    return uploadLimits;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds To Cache UploadLimits
        /// </summary>
        public void AddFailedUploadLimitsToMemoryCache(Dictionary<string, string> uploadLimits)
        {
            // Same 24-hour lifetime and same key as AddUploadLimitsToMemoryCache, so this call
            // replaces any limits stored there.
            var timeToLive = TimeSpan.FromMinutes(1440);
            var absoluteExpiration = DateTime.Now.Add(timeToLive);
            var cancellationTokenSource = new CancellationTokenSource(timeToLive);

            var cancellationChangeToken = new CancellationChangeToken(cancellationTokenSource.Token);
            var cacheEntryOptions = new MemoryCacheEntryOptions()
                .SetPriority(CacheItemPriority.Normal)
                .SetAbsoluteExpiration(absoluteExpiration)
                .AddExpirationToken(cancellationChangeToken);

            MemoryCache.Set(Constant.UploadLimits, uploadLimits, cacheEntryOptions);
        }

        /// <summary>
        /// Gets cached failed upload limits
        /// </summary>
        public static Dictionary<string, string> GetCachedFailedUploadLimits()
        {
            // Although this method is static, it reads the same static cache and key as
            // GetCachedUploadLimits, so both return the same dictionary.
            if (MemoryCache != null)
            {
                if (MemoryCache.TryGetValue(Constant.UploadLimits, out Dictionary<string, string> uploadLimits))
                {
                    return uploadLimits;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds token to the memory cache
        /// </summary>
        public void AddTokenToMemoryCache(string token, int cacheMinutes)
        {
            // cacheMinutes is the token's lifetime. Example: 55 removes the token 55 minutes after
            // this call. Each call overwrites the previous token and restarts its expiry.
            var timeToLive = TimeSpan.FromMinutes(cacheMinutes);
            var absoluteExpiration = DateTime.Now.Add(timeToLive);
            var cancellationTokenSource = new CancellationTokenSource(timeToLive);

            var cancellationChangeToken = new CancellationChangeToken(cancellationTokenSource.Token);
            var cacheEntryOptions = new MemoryCacheEntryOptions()
                .SetPriority(CacheItemPriority.Normal)
                .SetAbsoluteExpiration(absoluteExpiration)
                .AddExpirationToken(cancellationChangeToken);

            MemoryCache.Set(Constant.CacheJWTToken, token, cacheEntryOptions);
        }

        /// <summary>
        /// Gets cached token
        /// </summary>
        public string GetCachedJWTToken()
        {
            if (MemoryCache != null)
            {
                if (MemoryCache.TryGetValue(Constant.CacheJWTToken, out string token))
                {
                    return token;
                }
            }
            // Unlike the other getters, a missing or expired token yields an empty string rather
            // than null.
            return string.Empty;
        }

        /// <summary>
        /// Adds the disable transmission control config to the cache with its expiry time.
        /// </summary>
        /// <param name="disableTransmissionDurationInMinutes">Time in min.</param>
        public void AddDisableTransmissionConfigCtrlToMemoryCache(int disableTransmissionDurationInMinutes)
        {
            // The same integer sets both the stored duration and the entry's lifetime. Example: 15
            // keeps the record for 15 minutes.
            var disableTransmissionControlConfig = new DisableTransmissionControlConfig { DisableTransmissionDurationInMinutes = disableTransmissionDurationInMinutes };

            var timeToLive = TimeSpan.FromMinutes(disableTransmissionDurationInMinutes);
            DateTime absoluteExpiration = DateTime.Now.Add(timeToLive);
            var cancellationTokenSource = new CancellationTokenSource(timeToLive);

            var cancellationChangeToken = new CancellationChangeToken(cancellationTokenSource.Token);
            var cacheEntryOptions = new MemoryCacheEntryOptions()
                .SetPriority(CacheItemPriority.Normal)
                .SetAbsoluteExpiration(absoluteExpiration)
                .AddExpirationToken(cancellationChangeToken);

            // Added only when absent, as with the API-disable windows, so a repeat call cannot
            // extend an active control window. No eviction callback is registered for this entry.
            if (MemoryCache.TryGetValue(Constant.ControlTransmissionConfigurationKey, out DisableTransmissionControlConfig _) == false)
            {
                MemoryCache.Set(Constant.ControlTransmissionConfigurationKey, disableTransmissionControlConfig, cacheEntryOptions);
            }
        }

        /// <summary>
        /// Gets in-memory cached transmission cofig ctrl info
        /// </summary>
        /// <returns>Transmission config ctrl information</returns>
        public DisableTransmissionControlConfig GetCachedTransmissionCtrlConfigInfo()
        {
            if (MemoryCache != null)
            {
                if (MemoryCache.TryGetValue(Constant.ControlTransmissionConfigurationKey, out DisableTransmissionControlConfig disableTransmissionControlConfig))
                {
                    return disableTransmissionControlConfig;
                }
            }
            // Null means no transmission-disable control window is currently cached.
            return null;
        }
    }
}
