namespace Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;

/// <summary>
/// Retry strategies of the HTTP invoker
/// </summary>
public enum RetryOptionEnumeration
{
    SimpleRetry,
    ExponentialWaitandretry,
    ExponentialWaitandretryForever,
    NoRetry
}
