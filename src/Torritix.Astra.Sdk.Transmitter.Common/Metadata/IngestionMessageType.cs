/*
 * Numeric ingestion kinds written as the IGT value in MessageTypeProfile.
 */
namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata;

public class IngestionMessageType
{
    public enum IngestionType
    {
        BLOBUPLOAD = 1,
        EVENTHUB = 2,
        EXCEPTION = 3,
        FILEUPLOAD = 4
    }
}
