/*
 * Describes the sending device for the metadata envelope. The strings are nullable in C# but
 * marked Required.Always, so a null value makes Newtonsoft.Json serialization throw; the same
 * holds for OsProfile.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata;

[ExcludeFromCodeCoverage]
public class DeviceProfile
{
    [JsonProperty("ST", Required = Required.Always)]
    public string? ServiceTag { get; set; }

    [JsonProperty("MF", Required = Required.Always)]
    public string? Manufacturer { get; set; }

    [JsonProperty("MD", Required = Required.Always)]
    public string? Model { get; set; }

    [JsonProperty("DAID", Required = Required.Always)]
    public string? DeviceActiveID { get; set; }

    [JsonProperty("OSP", Required = Required.Always)]
    public OsProfile OsProfile { get; set; }
}
