using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;

namespace Torritix.Astra.Sdk.Transmitter.Common.Interfaces;

/// <summary>
/// Transmission config proxy, communicates to the configuration service
/// </summary>
public interface ITransmissionConfigProxy
{
    /// <summary>
    /// Loads the transmission configuration from the cache or the configuration service
    /// </summary>
    Task<TransmissionConfigurationRoot> LoadTransmissionConfigAsync(ClientConfiguration clientConfiguration,
                                                                      string token,
                                                                      TransmissionConfigRequestBody transmissionConfigRequest,
                                                                      ProxySettings clientProxy = null,
                                                                      bool forceRefresh = false);
}
