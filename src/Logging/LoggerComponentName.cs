namespace Torritix.Astra.Sdk.Transmitter.Common.Logging;

/// <summary>
/// Component names written to the SDK log file
/// </summary>
public enum LoggerComponentName
{
    /// <summary>
    /// Transmitter SDK
    /// </summary>
    TXSDK
}
