/*
 * Adds a JSON POST helper to HttpClient that puts the serialized value on a prepared request and
 * sends it once or through the shared Retry instance. The retry settings come in a RetryEntities
 * object, such as the one PayloadUploadHelper.GetRetryEntities builds.
 */
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper
{
    public static class HttpClientExtension
    {
        private static readonly Retry _retry = new Retry();

        public static async Task<HttpResponseMessage> PostAsJsonAsync<T>(this HttpClient client, HttpRequestMessage request,
            T value, RetryEntities retryEntity)
        {
            // We set formatting to none to reduce the JSON size
            var content = new StringContent(JsonConvert.SerializeObject(value, Formatting.None),
                Encoding.UTF8, "application/json");
            // A string value is sent as its raw text rather than as a quoted JSON string literal,
            // so callers can pass JSON they have already serialized.
            if (value.GetType() == typeof(string))
            {
                content = new StringContent(value.ToString());
            }

            request.Content = content;

            if (retryEntity.DisableRetry)
            {
                return await client.SendAsync(request).ConfigureAwait(false);
            }

            return await _retry.HttpInvoker(async () =>
            {
               return await client.SendAsync(CopyOf(request)).ConfigureAwait(false);
            }, RetryOptionEnumeration.ExponentialWaitandretry, retryEntity).ConfigureAwait(false);
        }

        // A request message can be sent only once, so each attempt sends a copy of it
        private static HttpRequestMessage CopyOf(HttpRequestMessage request)
        {
            // The copy shares the original Content instance rather than rebuilding it. Apart from
            // method and URI, it carries over only the request headers.
            var copy = new HttpRequestMessage(request.Method, request.RequestUri) { Content = request.Content };
            foreach (var header in request.Headers)
            {
                copy.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return copy;
        }
    }
}
