/*
 * Pairs a DeviceProfile with a last-saved date-time kept as a string.
 */
namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata.PLA;

public class Profile
{
    public DeviceProfile Device;
    public string lastSavedDateTime;
}
