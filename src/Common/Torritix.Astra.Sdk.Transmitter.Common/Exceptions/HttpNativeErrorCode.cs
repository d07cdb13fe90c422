namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    /// <summary>
    /// Native socket error codes that mean there is no network or the host is unknown
    /// </summary>
    public enum HttpNativeErrorCode
    {
        // Linux, as .NET reports them
        LinuxTryAgain = 11,
        LinuxNetworkDown = 100,
        LinuxNetworkUnreachable = 101,
        LinuxHostUnreachable = 113,
        LinuxHostNotFound = -131073,

        // Windows
        NetworkDown = 10050,
        NetworkUnreachable = 10051,
        HostUnreachable = 10065,
        HostNotFound = 11001,
        TryAgain = 11002,
        NoData = 11004
    }
}
