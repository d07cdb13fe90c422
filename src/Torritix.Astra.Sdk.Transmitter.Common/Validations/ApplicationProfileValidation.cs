/*
 * Applies FluentValidation rules to an ApplicationProfile, requiring non-empty SourceAgent,
 * SourceVersion and ApplicationId values; MetadataFluentValidation runs this validator along with
 * the other profile validators.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Metadata;
using FluentValidation;
using System.Diagnostics.CodeAnalysis;
namespace Torritix.Astra.Sdk.Transmitter.Common.Validations
{
    [ExcludeFromCodeCoverage]
    public class ApplicationProfileValidation : AbstractValidator<ApplicationProfile>
    {
        public ApplicationProfileValidation()
        {
            // NotEmpty fails on null, empty or whitespace text and on a type's default value, and
            // each failing rule adds its own message.
            RuleFor(appPro => appPro.SourceAgent).NotEmpty().WithMessage("Required SoA property is either missing, null or empty.");
            RuleFor(appPro => appPro.SourceVersion).NotEmpty().WithMessage("Required SoV property is either missing, null or empty.");
            RuleFor(appPro => appPro.ApplicationId).NotEmpty().WithMessage("Required AppID property is either missing, null or empty.");
        }
    }
}
