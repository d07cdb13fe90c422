/*
 * Checks how InternetProxyExceptionHandler sorts failures. A host not found or unreachable network
 * becomes NoInternetException, and a refused connection is rethrown unchanged and marks the upload
 * for retry later. A proxy name failure becomes ProxySettingException, and any other exception
 * passes without a throw. It also checks which auth error makes ServerOffsetCacheHelper keep a
 * server clock offset.
 */
using System.Net;
using System.Net.Sockets;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Exceptions;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;
using static Torritix.Astra.Sdk.Transmitter.Common.Tests.TestSupport;

namespace Torritix.Astra.Sdk.Transmitter.Common.Tests;

public class NetworkFailureTests
{
    /// <summary>
    /// Wraps a SocketException with the given error as the inner exception, the shape HttpClient's
    /// connection failures take.
    /// </summary>
    private static HttpRequestException Failure(SocketError error) => new("request failed", new SocketException((int)error));

    [Fact]
    public void NoNetworkAndProxyFailures_AreToldApartFromTheRest()
    {
        Assert.Throws<NoInternetException>(() => InternetProxyExceptionHandler.CheckForAndThrowProxySettingsException(null, Failure(SocketError.HostNotFound)));
        Assert.Throws<NoInternetException>(() => InternetProxyExceptionHandler.CheckForAndThrowProxySettingsException(null, Failure(SocketError.NetworkUnreachable)));

        var uploadResult = new UploadResult { TransmissionAction = TransmissionActionResult.Success };
        var refused = Failure(SocketError.ConnectionRefused);
        // Assert.Same checks that the very exception passed in is rethrown, and the result is
        // switched to FailureRetryLater.
        Assert.Same(refused, Assert.Throws<HttpRequestException>(() => InternetProxyExceptionHandler.CheckForAndThrowProxySettingsException(null, refused, uploadResult)));
        Assert.Equal(TransmissionActionResult.FailureRetryLater, uploadResult.TransmissionAction);

        var proxyFailure = new WebException("proxy unknown", WebExceptionStatus.ProxyNameResolutionFailure);
        Assert.Throws<ProxySettingException>(() => InternetProxyExceptionHandler.CheckForAndThrowProxySettingsException(null, proxyFailure));

        InternetProxyExceptionHandler.CheckForAndThrowProxySettingsException(null, new InvalidOperationException("not a network failure"));
    }

    [Fact]
    public void ServerOffset_IsKeptForAnExpiredTokenOnly()
    {
        // Server clock one hour ahead, as Unix seconds.
        var serverTime = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds().ToString();
        ServerOffsetCacheHelper.Instance.PersistServerOffset(new AuthErrorResponse { Error = new Error { Code = 10300, EpochServerDateTime = serverTime } });

        // Truncation to whole seconds leaves the offset just under an hour, so Store holds text
        // such as "00:59:59.x".
        Assert.InRange(ServerOffsetCacheHelper.Instance.GetServerOffset()!.Value.TotalMinutes, 59, 61);
        Assert.StartsWith("00:59:", Store["SrvOffset"]);

        // Code 10001 is not the expired-token code 10300, so the hour offset stays despite the "0"
        // server time.
        ServerOffsetCacheHelper.Instance.PersistServerOffset(new AuthErrorResponse { Error = new Error { Code = 10001, EpochServerDateTime = "0" } });
        Assert.InRange(ServerOffsetCacheHelper.Instance.GetServerOffset()!.Value.TotalMinutes, 59, 61);
    }
}
