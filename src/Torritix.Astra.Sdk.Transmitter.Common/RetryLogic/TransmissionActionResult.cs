namespace Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;

/// <summary>
/// What the transmitter does with a message after a transmission attempt
/// </summary>
public enum TransmissionActionResult
{
    FailureRetryLater,
    FailureIgnore,
    FailureRetryImmediately,
    Success,
    DeviceReregister,
    PendingQueue
}
