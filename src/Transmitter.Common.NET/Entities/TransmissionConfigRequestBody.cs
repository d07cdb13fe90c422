using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// Request Body for Transmission Configuration
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TransmissionConfigRequestBody
    {
        /// <summary>
        /// Gets or sets a value indicating ConfigType
        /// </summary>
        [JsonProperty("cnfType")]
        public int ConfigType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating ConfigGroupId
        /// </summary>
        [JsonProperty("cnfGrpKey")]
        public string ConfigGroupId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating ConfigRuleKey
        /// </summary>
        [JsonProperty("cnfRuleKey")]
        public string ConfigRuleKey { get; set; }

        /// <summary>
        /// Gets or sets a value indicating GeoId
        /// </summary>
        [JsonProperty("gid")]
        public int GeoId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating ServiceTag
        /// </summary>
        [JsonProperty("st")]
        public string ServiceTag { get; set; }

        /// <summary>
        /// Gets or sets a value indicating SourceAppName
        /// </summary>
        [JsonProperty("san")]
        public string SourceAppName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating SourceAppVersion
        /// </summary>
        [JsonProperty("sav")]
        public string SourceAppVersion { get; set; }

        /// <summary>
        /// Gets or sets a value indicating TransmitterAppName
        /// </summary>
        [JsonProperty("tan")]
        public string TransmitterAppName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating TransmitterAppVersion
        /// </summary>
        [JsonProperty("tav")]
        public string TransmitterAppVersion { get; set; }

        /// <summary>
        /// Gets or sets a value indicating CollectorAppName
        /// </summary>
        [JsonProperty("can")]
        public string CollectorAppName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating CollectorAppVersion
        /// </summary>
        [JsonProperty("cav")]
        public string CollectorAppVersion { get; set; }

        /// <summary>
        /// Gets or sets a value indicating ApplicationId
        /// </summary>
        [JsonProperty("appId")]
        public string ApplicationId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Model
        /// </summary>
        [JsonProperty("mod")]
        public string Model { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Manufacturer
        /// </summary>
        [JsonProperty("mfr")]
        public string Manufacturer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating DeviceActiveID
        /// </summary>
        [JsonProperty("daid")]
        public string DeviceActiveID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating DataClassificationID
        /// </summary>
        [JsonProperty("dcid")]
        public int DataClassificationID { get; set; }
    }
}
