/*
 * Turns a failed network call into a more specific exception where it can, or returns normally so
 * the caller keeps handling the original error. A WebException path maps connect or
 * name-resolution failures to NoInternetException when no network is available, or to
 * ProxySettingException when proxy settings exist, and maps proxy authentication or proxy-name
 * failures to ProxySettingException. An HttpRequestException or SocketException path serializes
 * the inner error to JSON and checks its NativeErrorCode.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;


namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    [ExcludeFromCodeCoverage]
    public static class InternetProxyExceptionHandler
    {
        /// <summary>
        /// Key looked up in the JSON form of the serialized inner error; its value must parse as an
        /// int and be a defined HttpNativeErrorCode member.
        /// </summary>
        private const string NATIVE_ERROR_CODE = "NativeErrorCode";
        private const string HTTP_EXCEPTION_MESSAGE_KEY = "Message";
        public const string NO_INTERNET_EXCEPTION_MESSAGE = "Network disconnected or No such host is known.";
        public const string NO_HOST_KNOWN_ERROR = "No such host is known";
        internal const string POLICY_DOWN_EXCEPTION_MESSAGE = "Policy API is down";


        /// <summary>
        /// The method throws only for the recognised cases; when uploadResult is passed, it is set
        /// to FailureRetryLater before any throw, so it keeps that value even if nothing is thrown.
        /// </summary>
        public static void CheckForAndThrowProxySettingsException(ProxySettings proxySettings, Exception exception, UploadResult uploadResult = null)


        {
            // These are exact type comparisons, so a subclass of any listed type fails this test
            // and the method returns without touching uploadResult.
            if (exception.GetBaseException().GetType() == typeof(HttpRequestException) || exception.GetBaseException().GetType() == typeof(WebException) || exception.GetBaseException().GetType() == typeof(SocketException) || exception.GetBaseException().GetType() == typeof(NoInternetException))
            {
                if (uploadResult != null)
                {
                    uploadResult.TransmissionAction = TransmissionActionResult.FailureRetryLater;
                }

                if (exception.GetBaseException().GetType() == typeof(WebException) || (exception.InnerException != null && exception.InnerException.GetBaseException().GetType() == typeof(WebException)))
                {
                    WebException webException;

                    if (exception.GetBaseException().GetType() == typeof(WebException) || exception.GetBaseException().GetType() == typeof(SocketException))
                        webException = (WebException)exception.GetBaseException();
                    else
                    {
                        webException = (WebException)exception.GetBaseException().InnerException;
                    }



                    // Connect and name-resolution failures split on network availability: with no
                    // network this means no internet; otherwise a proxy is blamed only when
                    // proxySettings is not null, and with null settings nothing is thrown.
                    if (webException.Status == WebExceptionStatus.ConnectFailure || webException.Status == WebExceptionStatus.NameResolutionFailure)
                    {
                        if (!NetworkInterface.GetIsNetworkAvailable())
                        {
                            throw new NoInternetException(NO_INTERNET_EXCEPTION_MESSAGE);
                        }
                        else
                        {
                            if (proxySettings != null)
                            {
                                throw new ProxySettingException(webException.Message, webException);
                            }
                        }

                    }
                    else if ((webException?.Response != null && ((HttpWebResponse)webException.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired) || webException.Status == WebExceptionStatus.ProxyNameResolutionFailure)
                    {
                        // Reached for a 407 Proxy Authentication Required response or a failed
                        // proxy host lookup; the original WebException is kept as the inner
                        // exception.
                        throw new ProxySettingException(webException.Message, webException);
                    }
                }
                else if (exception.InnerException?.GetType() == typeof(HttpRequestException) || exception.InnerException?.GetType() == typeof(SocketException))
                {
                    Dictionary<string, object> httpExceptionMessage;
                    var httpExceptionJson = string.Empty;

                    try
                    {
                        // For a socket error, the base of the inner exception is serialized; for
                        // an HttpRequestException, its own inner exception is serialized.
                        if (exception.InnerException?.GetBaseException()?.GetType() == typeof(SocketException))
                        {
                            httpExceptionJson = JsonConvert.SerializeObject((SocketException)exception.InnerException.GetBaseException());
                        }
                        else
                        {
                            httpExceptionJson = JsonConvert.SerializeObject(((HttpRequestException)exception.InnerException).InnerException);
                        }

                    }
                    catch (Exception)
                    {
                        //do nothing
                    }
                    // If serialization threw above, the JSON string stays empty, this block is
                    // skipped and the method returns without throwing.
                    if (!string.IsNullOrEmpty(httpExceptionJson))
                    {

                        httpExceptionMessage = JsonConvert.DeserializeObject<Dictionary<string, object>>(httpExceptionJson);
                        if (httpExceptionMessage != null && httpExceptionMessage.ContainsKey(NATIVE_ERROR_CODE))
                        {
                            // A NativeErrorCode that parses to a defined HttpNativeErrorCode value
                            // becomes NoInternetException. An unparsable or undefined code
                            // rethrows the original exception. JSON without the key falls through
                            // with no throw.
                            if (int.TryParse(httpExceptionMessage[NATIVE_ERROR_CODE].ToString(), out var nativeErrorCode) &&
                                Enum.IsDefined(typeof(HttpNativeErrorCode), nativeErrorCode))
                            {
                                throw new NoInternetException(NO_INTERNET_EXCEPTION_MESSAGE);
                            }
                            else
                            {
                                throw exception;
                            }
                        }
                    }

                }
            }
        }

    }


}
