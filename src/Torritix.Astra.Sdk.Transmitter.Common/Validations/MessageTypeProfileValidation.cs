/*
 * Applies lower-bound FluentValidation rules to a MessageTypeProfile. The schema, header schema,
 * classification, ingestion type and priority values must each be zero or more.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Metadata;
using FluentValidation;
namespace Torritix.Astra.Sdk.Transmitter.Common.Validations
{
    public class MessageTypeProfileValidation : AbstractValidator<MessageTypeProfile>
    {
        public MessageTypeProfileValidation()
        {
            // There are no NotEmpty rules here, so a value left at 0 is accepted. Only negatives
            // such as -1 fail, with that property's "should be a valid value" message.
            RuleFor(msgPro => msgPro.SchemaId).GreaterThanOrEqualTo(0).WithMessage("SID should be a valid value.");
            RuleFor(msgPro => msgPro.SchemaVersion).GreaterThanOrEqualTo(0).WithMessage("SV should be a valid value.");
            RuleFor(msgPro => msgPro.HeaderSchemaVersion).GreaterThanOrEqualTo(0).WithMessage("HSV should be a valid value.");
            RuleFor(msgPro => msgPro.DataTypeClassification).GreaterThanOrEqualTo(0).WithMessage("DTC should be a valid value.");
            RuleFor(msgPro => msgPro.IngestionType).GreaterThanOrEqualTo(0).WithMessage("IGT should be a valid value.");
            RuleFor(msgPro => msgPro.Priority).GreaterThanOrEqualTo(0).WithMessage("PR should be a valid value.");
        }
    }
}
