using Torritix.Astra.Sdk.Transmitter.Common.Entities;

namespace Torritix.Astra.Sdk.Transmitter.Common.Interfaces;

/// <summary>
/// Blob Intake Proxy
/// </summary>
public interface IBlobIntakeProxy
{
    /// <summary>
    /// Sets the HttpClient used when interacting with the blob intake.
    /// </summary>
    void SetHttpClient(HttpClient httpClient);

    /// <summary>
    /// Uploads a large payload to the blob intake.
    /// </summary>
    Task<ApiUploadRepsonse> UploadLargePayloadToBlobIntakeAsync(UploadBlobRequest request, CancellationToken token);
}
