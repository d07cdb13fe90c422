namespace Torritix.Astra.Sdk.Transmitter.Common.Logging;

/// <summary>
/// Levels of the SDK log file
/// </summary>
public enum SDKLogLevel
{
    /// <summary>
    /// Nothing is logged
    /// </summary>
    None,

    /// <summary>
    /// Info and error logs
    /// </summary>
    All,

    /// <summary>
    /// Info logs only
    /// </summary>
    Info,

    /// <summary>
    /// Error logs only
    /// </summary>
    Error
}
