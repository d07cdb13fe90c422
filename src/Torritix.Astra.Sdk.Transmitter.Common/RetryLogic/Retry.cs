/*
 * Runs an HTTP operation under a Polly wait-and-retry policy. A listed status code, an
 * HttpRequestException or a SocketException triggers a retry, up to WaitandRetryMaxRetryCount
 * times. Each retry is logged with its attempt number, delay and cause. Once the retries are used
 * up, the last response is returned or the last exception rethrown.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using Polly;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;

[ExcludeFromCodeCoverage]
public class Retry
{
    /// <summary>
    /// Transient statuses that cause a retry; any other status, including other 5xx codes, is
    /// returned at once.
    /// </summary>
    public static readonly HttpStatusCode[] httpStatusCodes =
    [
        HttpStatusCode.RequestTimeout, // 408
        HttpStatusCode.InternalServerError, // 500
        HttpStatusCode.BadGateway, // 502
        HttpStatusCode.ServiceUnavailable, // 503
        HttpStatusCode.GatewayTimeout, // 504
        HttpStatusCode.TooManyRequests //429
    ];

    public async Task<HttpResponseMessage> HttpInvoker(Func<Task<HttpResponseMessage>> operation,
        RetryOptionEnumeration retryStrategy, RetryEntities retryEntities)
    {
        var retryCount = 1;
        // Delay base: attempt n waits base^n seconds, so base 2 gives 2, 4 and 8 seconds, while
        // base 0 gives no wait.
        var retryOptions = FetchRetryAttempts(retryEntities, retryStrategy);
        return await Policy.HandleResult<HttpResponseMessage>(httpResponse =>
                httpStatusCodes.Contains(httpResponse.StatusCode))
            .Or<HttpRequestException>()
            .Or<SocketException>()
            .WaitAndRetryAsync(retryEntities.WaitandRetryMaxRetryCount,
                retryAttempt => TimeSpan.FromSeconds(Math.Pow(retryOptions, retryAttempt)),
                (response, timeSpan, context) =>
                {
                    // The cause is the status code name or, for an exception, its inner message if
                    // there is one, otherwise its own message.
                    var statusCode = response.Result?.StatusCode.ToString();
                    if (response.Exception != null)
                    {
                        statusCode = response.Exception.InnerException?.Message
                                     ?? response.Exception.Message;
                    }
                    LogRetryMsg(retryCount, timeSpan, statusCode);
                    retryCount++;
                }).ExecuteAsync(operation).ConfigureAwait(false);
    }

    private static void LogRetryMsg(int retryCount, TimeSpan delay, string? msg)
    {
        SDKLogger.Info(
            $"Retry Attempt = {retryCount} after {delay.TotalSeconds} seconds delay due to {msg}",
            LoggerComponentName.TXSDK);
    }

    private static int FetchRetryAttempts(RetryEntities retryEntities,
        RetryOptionEnumeration? retryStrategy = null)
    {
        // A strategy that is null or not listed falls back to the exponential value.
        return retryStrategy switch
        {
            RetryOptionEnumeration.SimpleRetry => retryEntities.SimpleRetryTime,
            RetryOptionEnumeration.ExponentialWaitandretry => retryEntities
                .WaitandRetryExponentialvalue,
            RetryOptionEnumeration.ExponentialWaitandretryForever => retryEntities
                .WaitandRetryForeverFixedTime,
            RetryOptionEnumeration.NoRetry => retryEntities.NoRetry,
            _ => retryEntities.WaitandRetryExponentialvalue
        };
    }
}
