using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Serilog.Core;
using Serilog.Events;

namespace Torritix.Astra.Sdk.Transmitter.Common.Logging
{
    /// <summary>
    /// This class adds a second property for the log file.
    /// In this case, add a field to the log file for the thread id from Serilog.Enrichers.Thread nuget package
    /// to eliminate the dependency.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class ThreadIdEnricher: ILogEventEnricher
    {
        /// <summary>
        /// Adds the current Thread Id to the log event
        /// </summary>
        /// <param name="logEvent">the log event to enrich</param>
        /// <param name="propertyFactory">Factory for creating new properties to add to the event</param>
        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            // This runs per event on the logging thread. "D4" pads to at least four digits: id 7
            // gives "0007", and 12345 stays "12345". An existing ThreadId property is kept.
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("ThreadId", Thread.CurrentThread.ManagedThreadId.ToString("D4")));
        }
    }
}
