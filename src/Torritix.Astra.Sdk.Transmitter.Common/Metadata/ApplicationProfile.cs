/*
 * Describes the application that produced a message, serialized by Newtonsoft.Json under short
 * keys; the three identifier strings are required, while the metadata dictionary is optional.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata;

[ExcludeFromCodeCoverage]
public class ApplicationProfile
{
    [JsonProperty("SA", Required = Required.Always)]
    public string SourceAgent { get; set; }

    [JsonProperty("SV", Required = Required.Always)]
    public string SourceVersion { get; set; }

    [JsonProperty("APID", Required = Required.Always)]
    public string ApplicationId { get; set; }

    [JsonProperty("AMD")]
    public Dictionary<string, string> AppMetadata { get; set; }
}
