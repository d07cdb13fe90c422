namespace Torritix.Astra.Sdk.Transmitter.Common.Logging;

/// <summary>
/// Class that holds the value for logging configuration
/// </summary>
public class SDKLogConfiguration
{
    /// <summary>
    /// Default file size limit
    /// </summary>
    internal const long DEFAULT_FILE_SIZE_LIMIT = 4 * 1024 * 1024;  //4MB  

    /// <summary>
    /// Maximum file retain file count limit
    /// </summary>
    internal const int DEFAULT_RETAIN_FILE_COUNT_LIMIT = 4;  

    /// <summary>
    /// Gets or Sets the log level
    /// </summary>
    public SDKLogLevel LogLevel { get; set; }

    /// <summary>
    /// Gets or Sets FileSizeLimit
    /// </summary>
    public long FileSizeLimitInBytes { get; set; } = SDKLogConfiguration.DEFAULT_FILE_SIZE_LIMIT;

    /// <summary>
    ///  Gets or Sets RetainedFileCountLimit
    /// </summary>
    public int RetainedFileCountLimit { get; set; } = SDKLogConfiguration.DEFAULT_RETAIN_FILE_COUNT_LIMIT;
}
