/*
 * Applies FluentValidation rules to an EventProfile, requiring non-empty collecting and
 * transmitter agent names and versions, a TelemetryID and an EventDateTime;
 * MetadataFluentValidation runs it last among the five profile validators.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Metadata;
using FluentValidation;
using System.Diagnostics.CodeAnalysis;
namespace Torritix.Astra.Sdk.Transmitter.Common.Validations
{
    [ExcludeFromCodeCoverage]
    public class EventProfileValidation : AbstractValidator<EventProfile>
    {
        public EventProfileValidation()
        {
            RuleFor(eventPro => eventPro.CollectingAgent).NotEmpty().WithMessage("Required CA property is either missing, null or empty.");
            RuleFor(eventPro => eventPro.CollectingVersion).NotEmpty().WithMessage("Required CV property is either missing, null or empty.");
            RuleFor(eventPro => eventPro.TransmitterAgent).NotEmpty().WithMessage("Required TA property is either missing, null or empty.");
            RuleFor(eventPro => eventPro.TransmitterVersion).NotEmpty().WithMessage("Required TV property is either missing, null or empty.");
            RuleFor(eventPro => eventPro.TelemetryID).NotEmpty().WithMessage("Required TelemetryID property is either missing, null or empty.");
            // NotEmpty also fails when EventDateTime holds its type's default value, so an unset
            // timestamp is rejected as well as a null one.
            RuleFor(eventPro => eventPro.EventDateTime).NotEmpty().WithMessage("Required EDT property is either missing, null or empty.");
        }
    }
}
