using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// ApiErrorResponse
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ApiErrorResponse
    {
        /// <summary>
        /// Gets or sets a value indicating Error list
        /// </summary>
        public List<Error> Errors { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Error
        /// </summary>
        public Error Error { get; set; }

        /// <summary>
        /// Gets or sets the value indicating the Duration in min. Null value indictes there is no error occurred
        /// </summary>
        [JsonProperty("distransdurinmin")]
        public int? DisableTransmissionDurationInMinute { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Code
        /// </summary>
        public string? Code { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Reason
        /// </summary>
        public string? Reason { get; set; }
    }

    /// <summary>
    /// Error
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Error
    {
        /// <summary>
        /// Gets or sets a value indicating Code
        /// </summary>
        public long? Code { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the Message. Null value indictes there is no error occurred
        /// </summary>
        public string? Message { get; set; }

        /// <summary>
        /// Gets or sets the value indicating the Duration in min. Null value indictes there is no error occurred
        /// </summary>
        [JsonProperty("distransdurinmin")]
        public int? DisableTransmissionDurationInMinute { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Epoch Server Date Time.
        /// </summary>
        [JsonProperty("epochServerDateTime")]
        public string? EpochServerDateTime { get; set; }
    }
}
