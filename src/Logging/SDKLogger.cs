using System;
using System.IO;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;

namespace Torritix.Astra.Sdk.Transmitter.Common.Logging;

/// <summary>
/// Class that handles the file logging functionality
/// This is not thread safe.
/// </summary>
public static class SDKLogger
{
    /// <summary>
    /// Condition flag to post the info logs to file
    /// </summary>
    private static bool _canLogInfo;

    /// <summary>
    /// Condition flag to post the error logs to file
    /// </summary>
    private static bool _canLogError;

    /// <summary>
    /// These keys are used reliably to enrich the log entry to the log file
    /// Once these keys are used in the logic, we should not change the key name, 
    /// else it will result in reconfiguring.
    /// This is because of the log file prefix
    /// </summary>
    public const string CORRELATIONID_KEY = "CorrelationId";
    internal const string TIMESTAMP_KEY = "TimeStamp";
    internal const string EXCEPTION_KEY = "Exception";
    internal const string MESSAGE_KEY = "Message";
    public const string EVENT_SENT_TYPE_KEY = "SentType";
    public const string COLLECTION_POLICY_ACTION_KEY = "CollectionPolicyAction";
    public const string POLICY_ID_KEY = "PolicyDocumentKey";

    /// <summary>
    /// Log files go into this subfolder under FolderPath, and ConfigureLogger strips the same name
    /// from the end of FolderPath.
    /// </summary>
    public const string ASTRA_TRANSMISSION_LOG_FOLDER = "DTM.Transmission";

    /// <summary>
    /// Logger for the logging classes
    /// </summary>
    private static Logger? _sdkLogger;
     
    /// <summary>
    /// One time Logger configuration that will reflect the same changes for the session.
    /// It is expected to trigger this once.
    /// </summary>
    /// <param name="configuration">
    /// Client configuration is required to understand the following properties
    /// FolderPath - To override the default logger path
    /// SdkLogFileName - To override the default logger file name
    /// </param>
    public static void ConfigureLogger(ClientConfiguration configuration)
    {
        // Only the first call with a non-null configuration creates the logger, and later calls
        // return without applying new settings. With LogLevel None no logger is created, so a
        // later call can still configure one.
        if (configuration == null || _sdkLogger != null)
        {
            //No configuration or logger was already configured configuration          
            return;
        }

        if (configuration.SDKLogConfig == null) //If default started
        {
            // A missing log configuration is replaced with defaults and written back into the
            // caller's configuration object.
            configuration.SDKLogConfig = new SDKLogConfiguration();
        }

        if (configuration.SDKLogConfig.LogLevel != SDKLogLevel.None)
        {
            //Verify the file size limit
            if (configuration.SDKLogConfig.FileSizeLimitInBytes < (1024 * 500)) //0.5 MB
            {
                // Limits below 512000 bytes are set to the 4 MB default (4194304 bytes), not
                // raised to the minimum. For example, 100000 becomes 4194304.
                configuration.SDKLogConfig.FileSizeLimitInBytes = SDKLogConfiguration.DEFAULT_FILE_SIZE_LIMIT;
            }

            //Verify the RetainedFileCountLimit
            if (configuration.SDKLogConfig.RetainedFileCountLimit < 1)
            {
                // A zero or negative count falls back to 4 retained files.
                configuration.SDKLogConfig.RetainedFileCountLimit = SDKLogConfiguration.DEFAULT_RETAIN_FILE_COUNT_LIMIT;
            }

            //Create Directory
            string dirPattern = Path.Combine("\\", ASTRA_TRANSMISSION_LOG_FOLDER);
            // This keeps the log folder from being nested twice when the caller already passed a
            // path ending in the log folder name.
            if (configuration.FolderPath != null && configuration.FolderPath.EndsWith(dirPattern))
            {
                configuration.FolderPath = configuration.FolderPath.Replace(dirPattern, string.Empty);
            }

            // The directory must exist before the file sink below opens the log file in it.
            SecureFileHelper.CreateSecureDirectory(configuration.FolderPath, ASTRA_TRANSMISSION_LOG_FOLDER);

            // For example, on Windows, FolderPath "C:\Logs" and SdkLogFileName "sdk" give
            // "C:\Logs\DTM.Transmission\sdk.log".
            string logFile = Path.Combine(Path.Combine(configuration.FolderPath, ASTRA_TRANSMISSION_LOG_FOLDER), $"{configuration.SdkLogFileName}.log");
            // The switch lets Serilog pass every Debug-and-above event. Info and Error filtering
            // is done by the _canLogInfo and _canLogError flags, not by Serilog.
            LoggingLevelSwitch levelSwitch = new LoggingLevelSwitch(LogEventLevel.Debug)
            {
                MinimumLevel = LogEventLevel.Debug
            };

            //Configure Serilog with file size control
            SDKLogLevel sdkLevel = configuration.SDKLogConfig.LogLevel;            
            // These flags gate only Info and Error. Debug entries are written whenever a logger
            // exists.
            switch (sdkLevel)
            {
                case SDKLogLevel.All:
                    _canLogInfo = true;
                    _canLogError = true;
                    break;
                case SDKLogLevel.Info:
                    _canLogInfo = true;
                    _canLogError = false;
                    break;
                case SDKLogLevel.Error:
                    _canLogInfo = false;
                    _canLogError = true;
                    break;
                // Any other level value turns off both Info and Error output.
                default:
                    _canLogInfo = false;
                    _canLogError = false;
                    break;
            }

            // The enrichers supply {ProcessId} and {ThreadId} for the template. With shared: true,
            // several processes can append to the same file. Rolling starts a new file at the size
            // limit and keeps at most RetainedFileCountLimit files.
            _sdkLogger = new LoggerConfiguration()
                                .MinimumLevel.ControlledBy(levelSwitch)
                                .Enrich.With(new ThreadIdEnricher())
                                .Enrich.With(new ProcessIdEnricher())
                                .WriteTo.File(logFile, 
                                              LogEventLevel.Verbose, 
                                              outputTemplate: "{Timestamp:yyyy.MM.dd HH:mm:ss.fff} [{ProcessId}] ({ThreadId}) {Level:u3} {SourceContext} : {Message:lj}{NewLine}{Exception}", 
                                              fileSizeLimitBytes: configuration.SDKLogConfig.FileSizeLimitInBytes, 
                                              rollOnFileSizeLimit: true, 
                                              shared: true, 
                                              retainedFileCountLimit: configuration.SDKLogConfig.RetainedFileCountLimit)
                                .CreateLogger();
        }
        else
        {
            // No logger exists on this path, so Debug writes nothing either.
            _canLogInfo = false;
            _canLogError = false;            
        }
    }   
    
    /// <summary>
    /// Method that allows the developer to capture the debug level log message.
    /// This is useful in cases of debug flow where the developer wants an extra context.
    /// This is not gated by the configured SDK log level.
    /// </summary>
    /// <param name="message">debug messages</param>
    /// <param name="loggerComponentName">Component name (TXSDK/RXSDK/Core)</param>
    public static void Debug(string message, LoggerComponentName loggerComponentName = LoggerComponentName.TXSDK)
    {
        // This is not gated by the SDK level. The null-conditional makes it a no-op until
        // ConfigureLogger has created a logger.
        _sdkLogger?.ForContext("SourceContext", loggerComponentName.ToString())
                   .Debug(message);
    }

    /// <summary>
    /// Method that allows the developer to capture the information level log message 
    /// </summary>
    /// <param name="message">information messages</param>
    /// <param name="loggerComponentName">Component name (TXSDK/RXSDK/Core)</param>
    public static void Info(string message, LoggerComponentName loggerComponentName = LoggerComponentName.TXSDK)
    {
        // This is false until ConfigureLogger runs with level All or Info.
        if (_canLogInfo)
        {
            _sdkLogger?.ForContext("SourceContext", loggerComponentName.ToString())
                       .Information(message);
        }
    }

    /// <summary>
    /// Method that allows the developer to capture the error level log message
    /// </summary>
    /// <param name="message">error messages</param>
    /// <param name="loggerComponentName">Component name (TXSDK/RXSDK/Core)</param>
    public static void Error(string message, LoggerComponentName loggerComponentName = LoggerComponentName.TXSDK)
    {
        if (_canLogError)
        {
            _sdkLogger?.ForContext("SourceContext", loggerComponentName.ToString())
                       .Error(message);
        }
    }

    /// <summary>
    /// Method that allows the developer to capture the error level log
    /// </summary>
    /// <param name="message">error messages</param>
    /// <param name="ex">exception</param>
    /// <param name="loggerComponentName">Component name (TXSDK/RXSDK/Core)</param>
    public static void Error(string message, Exception ex, LoggerComponentName loggerComponentName = LoggerComponentName.TXSDK)
    {
        // With a null exception nothing is written, not even the message.
        if (ex != null)
        {
            if (_canLogError)
            {
                // The Error entry carries only the message. The exception text goes into the Debug
                // entry below, which is written regardless of level.
                _sdkLogger?.ForContext("SourceContext", loggerComponentName.ToString())
                        .Error(message);
            }
            
            //Adding a duplication entry with debug to simply avoid double debug calls in nested methods
            _sdkLogger?.ForContext("SourceContext", loggerComponentName.ToString())
                   .Debug($"{message}. Error:{ex}");
        }
    }

    /// <summary>
    /// Dispose all the resource
    /// </summary>
    public static void Dispose()
    {
        Log.CloseAndFlush(); //Ensure the after the resource disposes, it will flush the things accordingly
        // Disposing flushes and closes the file sink. The field is left set, so ConfigureLogger
        // will not create a new logger afterwards.
        _sdkLogger?.Dispose();
    }
}
