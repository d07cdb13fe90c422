using System.Diagnostics;
using Serilog.Core;
using Serilog.Events;

namespace Torritix.Astra.Sdk.Transmitter.Common.Logging;

/// <summary>
/// This class adds a second property for the log file.
/// Fetches the Process Id where the client SDK is executing.
/// The process id is read only once.
/// </summary>
public class ProcessIdEnricher : ILogEventEnricher
{
    /// <summary>
    /// Key for the Process Id property
    /// </summary>
    public const string ProcessIdPropertyName = "ProcessId";
    /// <summary>
    /// Holds the property built on the first event; every later event reuses it.
    /// </summary>
    private LogEventProperty? _cachedProperty;

    /// <summary>
    /// Fetches the process where the client SDK code is executing.
    /// Loads only once when the first event is enriched.
    /// </summary>
    /// <param name="logEvent">the log event to enrich</param>
    /// <param name="propertyFactory">Factory for creating new properties to add to the event</param>
    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        // The process id does not change while the process runs, so the property is built only
        // once per enricher instance instead of querying Process on every event.
        _cachedProperty = _cachedProperty ?? propertyFactory.CreateProperty(ProcessIdPropertyName, GetProcessId());
        // AddPropertyIfAbsent keeps any ProcessId already on the event.
        logEvent.AddPropertyIfAbsent(_cachedProperty);
    }

    /// <summary>
    /// Get the current process ID
    /// </summary>
    /// <returns>Returns the current process ID</returns>
    private static int GetProcessId()
    {
        // Process is disposable, and the using releases it once Id has been read.
        using var currentProcess = Process.GetCurrentProcess();
        return currentProcess.Id;
    }
}
