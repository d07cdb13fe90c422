namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata;

/// <summary>
/// Kinds of payload that the SDK sends
/// </summary>
public enum PayloadType
{
    BLOBUPLOAD = IngestionMessageType.IngestionType.BLOBUPLOAD,
    EVENTHUB = IngestionMessageType.IngestionType.EVENTHUB,
    EXCEPTION = IngestionMessageType.IngestionType.EXCEPTION,
    FILEUPLOAD = IngestionMessageType.IngestionType.FILEUPLOAD
}
