/*
 * Operating system details nested in DeviceProfile. All five fields are required, so a null string
 * fails serialization, while the integer GeoId is always written.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata;

[ExcludeFromCodeCoverage]
public class OsProfile
{
    [JsonProperty("GID", Required = Required.Always)]
    public int GeoId { get; set; }

    [JsonProperty("OV", Required = Required.Always)]
    public string OsVersion { get; set; }

    [JsonProperty("RID", Required = Required.Always)]
    public string ReleaseId { get; set; }

    [JsonProperty("OL", Required = Required.Always)]
    public string OsLanguage { get; set; }

    [JsonProperty("OBD", Required = Required.Always)]
    public string OobeDate { get; set; }
}
