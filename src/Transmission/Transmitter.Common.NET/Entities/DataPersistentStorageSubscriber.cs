using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// DataPersistentStorageSubscriber
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DataPersistentStorageSubscriber
    {
        /// <summary>
        /// Gets or sets GetCache.
        /// </summary>
        public static Func<string, string>? GetCache { get; set; }

        /// <summary>
        /// Gets or sets OnCacheModification.
        /// </summary>
        public static Action<string, string>? OnCacheModification { get; set; }
    }
}
