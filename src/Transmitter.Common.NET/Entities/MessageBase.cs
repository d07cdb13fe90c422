using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Torritix.Astra.Sdk.Transmitter.Common.Entities
{
    /// <summary>
    /// Message Base Object
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBase"/> class.
        /// </summary>
        public MessageBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBase"/> class.
        /// </summary>
        /// <param name="messageBase">message base</param>
        public MessageBase(MessageBase messageBase)
        {
            // Copy constructor. A null argument throws NullReferenceException.
            SchemaId = messageBase.SchemaId;
            SchemaVersion = messageBase.SchemaVersion;
            Priority = messageBase.Priority;
            DataClassification = messageBase.DataClassification;
            Token = messageBase.Token;
            // Dictionary is a reference type, so the copy shares the same dictionary, and changes
            // through one message show in the other.
            CustomPayloadMetadata = messageBase.CustomPayloadMetadata;
            // ProxySettings is shared by reference as well. RetryCount is not copied, so a message
            // built from another starts at 0 retries.
            ProxySettings = messageBase.ProxySettings;
        }

        /// <summary>
        /// Gets or sets the value of Schema Id
        /// </summary>
        /// <value>SchemaId is ID of the schema for which you are sending the data mapped in the Astra</value>
        public int SchemaId { get; set; }

        /// <summary>
        /// Gets or sets the value of schema version
        /// </summary>
        /// <value>SchemaVersion expects the value of version of schema. Schema version is the visibility version of the schema specified in the Metadata Service page.</value>
        public int SchemaVersion { get; set; }

        /// <summary>
        /// Gets or sets the value of Priority
        /// </summary>
        /// <value>The priority is a value between 1-5 where 1 is the highest priority and 5 is the lowest priority 3- Normal 2- High 4- Low.</value>
        public int Priority { get; set; }

        /// <summary>
        /// Gets or sets the value of DataClassification
        /// </summary>
        /// <value>Data Classification is the ID of the data point received from the Astra platform during SDK integration.</value>
        public int DataClassification { get; set; }

        /// <summary>
        /// Gets or sets the value of proxy setting.
        /// </summary>
        public ProxySettings ProxySettings { get; set; }

        /// <summary>
        /// Gets or sets the value of Token
        /// </summary>
        /// <value>Token is a string value, The upto 255 character long alpha-numeric value that is used to correlate with the event.It can be unique UUID</value>
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets custom fields that can be used for correlation or any thing
        /// </summary>
        public Dictionary<string, string> CustomPayloadMetadata { get; set; }

        /// <summary>
        /// Gets or sets a value indicating RetryCount
        /// </summary>
        public int RetryCount { get; set; }
    }
}
