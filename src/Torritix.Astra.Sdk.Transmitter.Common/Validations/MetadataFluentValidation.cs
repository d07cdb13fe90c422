using Torritix.Astra.Sdk.Transmitter.Common.Metadata;

namespace Torritix.Astra.Sdk.Transmitter.Common.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using FluentValidation.Results;

    public static class MetadataFluentValidation
    {
        public static void Validate(MessageProfile messageProfile,
            ApplicationProfile applicationProfile,
            MessageTypeProfile messageTypeProfile, DeviceProfile deviceProfile, EventProfile eventProfile)
        {
            var strResult = new StringBuilder();
            var messageValidator = new MessageProfileValidation();
            var appvalidator = new ApplicationProfileValidation();
            var msgvalidator = new MessageTypeProfileValidation();
            var devprofvalidator = new DeviceProfileValidation();
            var envProftvalidator = new EventProfileValidation();
            ValidationResult messageValidationResult = messageValidator.Validate(messageProfile);
            ValidationResult applicationValidationResult = appvalidator.Validate(applicationProfile);
            ValidationResult messageTypeValidationResult = msgvalidator.Validate(messageTypeProfile);
            ValidationResult deviceValidationResult = devprofvalidator.Validate(deviceProfile);
            ValidationResult envValidationResult = envProftvalidator.Validate(eventProfile);

            if (!messageValidationResult.IsValid || !applicationValidationResult.IsValid ||
                !messageTypeValidationResult.IsValid || !deviceValidationResult.IsValid ||
                !envValidationResult.IsValid)
            {
                List<ValidationFailure> failures = new List<ValidationFailure>();
                if (!messageValidationResult.IsValid)
                {
                    failures.AddRange(messageValidationResult.Errors);
                }

                if (!applicationValidationResult.IsValid)
                {
                    failures.AddRange(applicationValidationResult.Errors);
                }

                if (!messageTypeValidationResult.IsValid)
                {
                    failures.AddRange(messageTypeValidationResult.Errors);
                }

                if (!deviceValidationResult.IsValid)
                {
                    failures.AddRange(deviceValidationResult.Errors);
                }

                if (!envValidationResult.IsValid)
                {
                    failures.AddRange(envValidationResult.Errors);
                }
                strResult.Append("{");
                for (var errorIndex = 0; errorIndex < failures.Count; errorIndex++)
                {
                    strResult.Append($"{failures[errorIndex].ErrorMessage}");
                    if (failures.Count > 1 && errorIndex < failures.Count - 1)
                    {
                        strResult.Append(",");
                    }
                }

                strResult.Append("}");
                throw new Exception(strResult.ToString());
            }
        }
    }
}
