using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission
{
    /// <summary>
    /// Policy fields that the configuration sets at global, schema and application level
    /// </summary>
    [ExcludeFromCodeCoverage]
    public abstract class PolicyConfiguration
    {
        /// <summary>
        /// Gets or sets a value indicating the serialization type
        /// </summary>
        [JsonProperty(Constant.SerializationTypeKey)]
        public int? SerializationType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the HTTP TCP connection policy
        /// </summary>
        [JsonProperty(Constant.HTTPTCPConnectionPolicyKey)]
        public HttpTCPConnectionPolicy HTTPTCPConnectionPolicy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the request limit validation is disabled
        /// </summary>
        [JsonProperty(Constant.DisableRequestLimitValidationKey)]
        public bool? DisableRequestLimitValidation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the daily upload limits
        /// </summary>
        [JsonProperty(Constant.UploadCountDailyLimitKey)]
        public UploadCountDailyLimit UploadCountDailyLimit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the disable duration on error codes
        /// </summary>
        [JsonProperty(Constant.DisableDurationErrorCodesKey)]
        public DisableDurationErrorCodeConfig DisableDurationErrorCodes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the comma separated SA application ids
        /// </summary>
        [JsonProperty(Constant.SAAppIdsKey)]
        public string SAAppIds { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the maximum token lifetime in minutes
        /// </summary>
        [JsonProperty(Constant.MaxTokenExpDurInMin)]
        public int? MaxTokenExpDurInMin { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the maximum event size in bytes
        /// </summary>
        [JsonProperty(Constant.MaxEventInBytesKey)]
        public int? MaxEventSizeInBytes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the compression, 1 enabled
        /// </summary>
        [JsonProperty(Constant.IsCompressionKey)]
        public int? IsCompressEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the HTTP retry policy
        /// </summary>
        [JsonProperty(Constant.HTTPPollyRetryPolicyKey)]
        public HttpPollyRetryPolicy HTTPPollyRetryPolicy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the comma separated application metadata headers
        /// </summary>
        [JsonProperty(Constant.AppMetadataHeadersKey)]
        public string AppMetadataHeaders { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the on-demand route is enabled
        /// </summary>
        [JsonProperty(Constant.OnDemandRouteEnabledKey)]
        public bool? OnDemandRouteEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the retry controller policy
        /// </summary>
        [JsonProperty(Constant.RetryControllerPolicyKey)]
        public RetryControllerPolicy RetryControllerPolicy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the upload type id
        /// </summary>
        [JsonProperty(Constant.UploadTypeIDKey)]
        public int? UploadTypeID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the blob intake payload policy
        /// </summary>
        [JsonProperty(Constant.BlobIntakePolicyKey)]
        public BlobIntakePayloadPolicy BlobIntakePayloadPolicy { get; set; }
    }
}
