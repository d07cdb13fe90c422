using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// Provide access to the telemetry message object
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Message : MessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Message"/> class.
        /// </summary>
        public Message()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Message"/> class.
        /// </summary>
        /// <param name="messageBase">message base</param>
        public Message(MessageBase messageBase)
            : base(messageBase)
        {
        }

        /// <summary>
        /// Gets or sets the value as json string or any byte array. SDK will handle the conversion as per the required format for each one
        /// </summary>
        /// <value>Payload contains the json object or any object which need to be transferred to the server</value>
        public JToken Payload { get; set; }
    }
}
