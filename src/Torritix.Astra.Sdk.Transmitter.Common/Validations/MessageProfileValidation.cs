/*
 * Applies FluentValidation rules to a MessageProfile, requiring an event unique id, a sent time
 * and a positive original size.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Metadata;
using FluentValidation;
using System.Diagnostics.CodeAnalysis;
namespace Torritix.Astra.Sdk.Transmitter.Common.Validations
{
    [ExcludeFromCodeCoverage]
    public class MessageProfileValidation : AbstractValidator<MessageProfile>
    {
        public MessageProfileValidation()
        {
            RuleFor(msgPro => msgPro.EventUniqueId).NotEmpty().WithMessage("Required EUID property is either missing, null or empty.");
            RuleFor(msgPro => msgPro.EventSentUtc).NotEmpty().WithMessage("Required ES property is either missing, null or empty.");
            // The check is strictly greater than 0: OriginalSizeBytes of 0 fails, and 1 passes.
            RuleFor(msgPro => msgPro.OriginalSizeBytes).GreaterThan(0).WithMessage("Required OSB property is either missing, null or empty.");
        }
    }
}
