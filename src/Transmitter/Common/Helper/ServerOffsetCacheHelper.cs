/*
 * Keeps one process-wide offset between the token service's clock and this machine's clock.
 * GetServerOffset loads it lazily through the storage reader callback and then serves the
 * in-memory value. PersistServerOffset recomputes it from the server time in an expired or
 * not-yet-valid token error and writes it back through the storage writer callback. Both methods
 * use the same static field under one static lock.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Logging;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper;

/// <summary>
/// Class implements a cache that represents the difference in time between time at Token Service
/// and the current running time i.e. DateTime.Now
/// </summary>
public class ServerOffsetCacheHelper
{
    private static readonly object InstanceLock = new();

    private const long SvcOffsetTokenExpiredErrCode = 10300;
    private const long SvcOffsetTokenYetToStartErrCode = 10301;

    private static readonly string ServerOffsetKeyName = "SrvOffset";

    /// <summary>
    /// Null until loaded or computed; once it holds a value, GetServerOffset no longer reads
    /// storage.
    /// </summary>
    private static TimeSpan? _currentServerOffsetTimeSpan = null;

    private static readonly Lazy<ServerOffsetCacheHelper> _instance =
        new Lazy<ServerOffsetCacheHelper>(() => new ServerOffsetCacheHelper());

    /// <summary>
    /// Get the singleton instance of server offset cache
    /// </summary>
    public static ServerOffsetCacheHelper Instance
    {
        get
        {
            return _instance.Value;
        }
    }

    /// <summary>
    /// Returns the server offset value
    /// </summary>
    public TimeSpan? GetServerOffset()
    {
        try
        {
            lock (InstanceLock)
            {
                // Storage is read only while no offset is held and a reader callback is set;
                // without the callback the method returns null until PersistServerOffset sets a
                // value.
                if (DataPersistentStorageSubscriber.GetCache != null && !_currentServerOffsetTimeSpan.HasValue)
                {
                    string cacheOffsetValue = DataPersistentStorageSubscriber.GetCache.Invoke(ServerOffsetKeyName);
                    // Parsed with the invariant culture to match the "c" format written by
                    // PersistServerOffset, such as "-00:01:30".
                    if (!string.IsNullOrEmpty(cacheOffsetValue) && TimeSpan.TryParse(cacheOffsetValue, System.Globalization.CultureInfo.InvariantCulture, out var offset))
                    {
                        _currentServerOffsetTimeSpan = offset;
                    }
                    else
                    {
                        // A missing or unparseable entry becomes zero, which also stops later
                        // calls from reading storage again.
                        _currentServerOffsetTimeSpan = TimeSpan.Zero;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // If the callback throws, the field stays null, so the next call reads storage again.
            SDKLogger.Error($"Failed to load serveroffset.", ex, LoggerComponentName.TXSDK);
        }
        lock (InstanceLock)
        {
            return _currentServerOffsetTimeSpan;
        }
    }

    /// <summary>
    /// If the token service reports an expired or not yet valid token, the server time it returns
    /// is compared with DateTime.UtcNow on the client and the resulting offset is persisted.
    /// </summary>
    /// <param name="errorResponse">Error response from Token Service</param>
    public void PersistServerOffset(AuthErrorResponse? errorResponse)
    {
        try
        {
            // Only these two error codes lead to a new offset; any other response is ignored.
            if (errorResponse is not null && (errorResponse?.Error?.Code == SvcOffsetTokenExpiredErrCode || errorResponse?.Error?.Code == SvcOffsetTokenYetToStartErrCode))
            {
                lock (InstanceLock)
                {
                    string epochServerDT = errorResponse?.Error?.EpochServerDateTime;
                    // The server time must be whole Unix seconds as text; any other value is
                    // logged and the previous offset is kept.
                    if (long.TryParse(epochServerDT, out long epochDateTime))
                    {
                        DateTimeOffset endpointDateTimeOffset = DateTimeOffset.FromUnixTimeSeconds(epochDateTime);
                        DateTimeOffset thisMachineDateTimeOffset = DateTimeOffset.UtcNow;
                        // Positive when the server is ahead: a server time 90 seconds past this
                        // machine's UtcNow gives +00:01:30.
                        _currentServerOffsetTimeSpan = endpointDateTimeOffset - thisMachineDateTimeOffset;

                        var offsetValue = _currentServerOffsetTimeSpan.Value.ToString("c", System.Globalization.CultureInfo.InvariantCulture);
                        // The new offset stays in memory even without a writer callback; it is
                        // just not persisted.
                        if (DataPersistentStorageSubscriber.OnCacheModification != null)
                        {
                            SDKLogger.Debug($"Received new server offset with value : {offsetValue}.", LoggerComponentName.TXSDK);
                            DataPersistentStorageSubscriber.OnCacheModification.Invoke(ServerOffsetKeyName, offsetValue);
                            SDKLogger.Info($"New server offset is successfully persisted . {offsetValue}", LoggerComponentName.TXSDK);
                        }
                    }
                    else
                    {
                        SDKLogger.Error($"Failed to save server offset. Invalid format {epochServerDT}", LoggerComponentName.TXSDK);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            SDKLogger.Error($"Failed to save server offset.", ex, LoggerComponentName.TXSDK);
        }
    }
}
