namespace Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;

/// <summary>
/// Type of a transmission error
/// </summary>
public enum TransmissionErrorType
{
    None
}
