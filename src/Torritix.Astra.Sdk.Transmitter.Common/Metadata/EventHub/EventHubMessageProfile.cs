/*
 * Event Hub message profile, adding nothing to MessageProfile's common fields.
 */
namespace Torritix.Astra.Sdk.Transmitter.Common.Metadata.EventHub;

public class EventHubMessageProfile : MessageProfile
{
}
