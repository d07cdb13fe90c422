using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Torritix.Astra.Sdk.Transmitter.Common.MessageClient;
using Torritix.Astra.Sdk.Transmitter.Common.Interfaces;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;

namespace Torritix.Astra.Sdk.Transmitter.Common.Intake;

/// <summary>
/// Blob Intake Proxy
/// </summary>
/// <remarks>Currently not implementing this for large payload upload using stream as for
/// a single event we're asking for request 15 MB.  Once supported this could be enable
/// for retry.  Leaving retry logic here for some a reference.
/// </remarks>
public sealed class BlobIntakeProxy : IntakeProxyBase, IBlobIntakeProxy
{
    /// <summary>
    /// Lazy with its default mode builds the single instance once, even under concurrent first
    /// access.
    /// </summary>
    private static readonly Lazy<BlobIntakeProxy> _instance = new(() => new BlobIntakeProxy());
    /// <summary>
    /// One Retry instance is shared by every upload.
    /// </summary>
    private static readonly Retry _retry = new();
    private HttpClient? _httpClient;

    private BlobIntakeProxy() { }

    /// <summary>
    /// BlobIntakeProxy singleton instance
    /// </summary>
    public static IBlobIntakeProxy Instance => _instance.Value;

    /// <summary>
    /// Used to set the HttpClient used when interacting with the blob intake.
    /// </summary>
    /// <param name="httpClient"></param>
    /// <exception cref="ArgumentNullException"></exception>
    public void SetHttpClient(HttpClient httpClient)
    {
        ArgumentNullException.ThrowIfNull(httpClient, nameof(httpClient));
        // The client is stored on the singleton and is used for all later uploads until it is
        // replaced.
        _instance.Value._httpClient = httpClient;
    }

    /// <summary>
    /// This is not supported by the service that will persist the blob until the user specifically removes it.
    /// </summary>  
    /// <param name="request">Upload blob request details</param>
    /// <param name="token">seamless stream cancellation token from new in process task triggerd from application via uplad file stream api</param>
    /// <returns>
    /// Telemetry Blob Id and Message Id which should be used after a successful upload.
    /// </returns>    
    /// <remark>Not implmenting this as for a single event we're asking for request 15 MB.  Once supported this could be enable
    /// for retry.  Leaving retry logic here for some refernce.</remark>
    public async Task<ApiUploadRepsonse> UploadLargePayloadToBlobIntakeAsync(UploadBlobRequest request, CancellationToken token)
    {
        var schemaMessage = request.Message.ToRouteInfo();
        try
        {
            // Retry settings depend on the schema and application of the message.
            PayloadUploadHelper.GetRetryEntities(request.Message.SchemaId, request.AppProfile.ApplicationId, out var retryEntities);
            
            // Cancellation is checked before any buffering or network work.
            token.ThrowIfCancellationRequested();

            HttpResponseMessage httpResponseMessage;
            if (retryEntities.DisableRetry)
            {
                // A single attempt sends the stream directly. PostBlob rewinds it first, so it
                // must be seekable.
                httpResponseMessage = await PostBlob(request, token).ConfigureAwait(false);
            }
            else
            {
                // For retries the stream is copied once into bytes and Data is cleared. A consumed
                // stream cannot be resent, while each attempt can wrap the same bytes in new
                // content.
                using (MemoryStream ms = new())
                {
                    await request.Data!.CopyToAsync(ms, token).ConfigureAwait(false);
                    request.DataBytes = ms.ToArray();
                    request.Data = null;
                }

                httpResponseMessage = await _retry.HttpInvoker(async () =>
                {
                    return await PostBlob(request, token).ConfigureAwait(false);
                }, RetryOptionEnumeration.ExponentialWaitandretry, retryEntities).ConfigureAwait(false);
            }

            using (httpResponseMessage)
            {
                var apiResponse = await httpResponseMessage.Content.ReadAsStringAsync(token).ConfigureAwait(false);
                return ValidateResponse(request.Message, request.AppProfile, schemaMessage, httpResponseMessage, apiResponse);
            }
        }
        catch (Exception ex)
        {
            // The exception is handed to HandleException, then rethrown with its original stack
            // trace.
            HandleException(ex, schemaMessage, request.EventProfile.TelemetryID, request.CorrelationId, request.Configuration);
            throw;
        }
    }

    private static async Task<HttpResponseMessage> PostBlob(UploadBlobRequest request, CancellationToken token)
    {
        string apiUrl = DomainUrlConfigurationHelper.Instance.GetBlobIntakeUrl();

        // The on-demand route, when enabled for this schema and application, replaces the default
        // blob URL.
        if (TransmissionConfigurationFactory.Instance.OnDemandRouteEnabled(request.Message.SchemaId, request.AppProfile.ApplicationId))
        {
            apiUrl = DomainUrlConfigurationHelper.Instance.GetBlobIntakeOnDemandUrl();
        }
            
        // A client set through SetHttpClient takes precedence over the default one.
        var httpClient = _instance.Value._httpClient ?? HttpClientHelper.GetDefaultHttpClient(request.Configuration, apiUrl, request.Message.ProxySettings);

#pragma warning disable CA2000
        // The request is disposed in the finally block after SendAsync, which also disposes its
        // content.
        var httpRequest = new HttpRequestMessage(HttpMethod.Post, apiUrl);
#pragma warning restore CA2000
        try
        {
            HttpClientHelper.UpdateClientWithHeaders(httpRequest,
                                                httpClient,
                                                request.Configuration,
                                                request.Message,
                                                request.AppProfile,
                                                request.EventProfile,
                                                request.CorrelationId);
            httpRequest.Headers.Add("fname", request.FileName);

            //Note this should always be null as uploading the stream on the fly is not enabled currently.
            if (request.Data == null)
            {
                // A new MemoryStream is created per attempt, so each retry starts reading at the
                // beginning of the bytes.
                httpRequest.Content = new StreamContent(new MemoryStream(request.DataBytes!));
            }
            else
            {
                request.Data.Position = 0;
                httpRequest.Content = new StreamContent(request.Data);
            }

            httpRequest.Content.Headers.ContentType = new("application/octet-stream");
            token.ThrowIfCancellationRequested();
            // ResponseHeadersRead returns once headers arrive, and the caller reads the body later
            // and disposes the response.
            return await httpClient.SendAsync(httpRequest, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false);
        }
        finally
        {
            //dispose the request
            httpRequest?.Dispose();
        }       
    }
}
