using System.Diagnostics.CodeAnalysis;
namespace Torritix.Astra.Sdk.Transmitter.Common.Exceptions
{
    /// <summary>
    /// A ServicePolicyException; only the two-string constructor fills the return status
    /// properties, the parameterless one leaves them null.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class QuotaManagementException : ServicePolicyException
    {

        public QuotaManagementException()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="QuotaManagementException"/> class</summary>
        /// <param name="code">Error code.</param>
        /// <param name="message">Error message.</param>
        public QuotaManagementException(string code, string message) : base(code, message)
        {
        }



    }
}
