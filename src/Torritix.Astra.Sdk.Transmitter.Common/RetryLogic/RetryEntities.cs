/*
 * Process-wide holder of retry settings, created lazily by GetInstance with double-checked
 * locking. Integer settings start at 0 and DisableRetry at true until a caller sets them.
 */
namespace Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;

public sealed class RetryEntities
{
    private static readonly object _instanceLock = new();
    private const int maxRetryCount = 0;
    private const int exponentialWaitRetry = 0;
    private static RetryEntities _instance;

    public bool DisableRetry { get; set; } = true;
    public int NoRetry { get; set; }

    public int SimpleRetryTime { get; set; }
    public int WaitandRetryMaxRetryCount { get; set; }
    public int WaitandRetryExponentialvalue { get; set; }

    public int ExponentialBackoffRetrycount { get; set; }
    public int ExponentialBackoffExponentialvalue { get; set; }
    public int WaitandRetryForeverFixedTime { get; set; }

    public static RetryEntities GetInstance()
    {
        if (_instance == null)
        {
            lock (_instanceLock)
            {
                // The second check stops a thread that waited on the lock from replacing the
                // instance.
                if (_instance == null) _instance = new RetryEntities();
            }
        }

        return _instance;
    }
}
