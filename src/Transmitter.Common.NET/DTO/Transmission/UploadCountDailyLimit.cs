using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission
{
    /// <summary>
    /// Daily upload limits
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UploadCountDailyLimit
    {
        /// <summary>
        /// Gets or sets a value indicating the daily upload count limit
        /// </summary>
        [JsonProperty(Constant.UploadCountKey)]
        public int? UploadCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the daily failed upload count limit
        /// </summary>
        [JsonProperty(Constant.FailedUploadCountKey)]
        public int? FailedUploadCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the transmission action when the upload limit is exceeded
        /// </summary>
        [JsonProperty(Constant.QuotaTransmissionActionKey)]
        public int? QuotaTransmissionActionKey { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the transmission action when the failed upload limit is exceeded
        /// </summary>
        [JsonProperty(Constant.FailedQuotaTxActionKey)]
        public int? FailedQuotaTxActionKey { get; set; }
    }
}
