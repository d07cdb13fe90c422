/*
 * Runs the five profile validators over one message's metadata and turns any failures into a
 * single thrown exception. Each validator is created fresh on every call, and every one runs
 * before any result is examined. The failure messages are then gathered in a fixed profile order
 * and joined into one braced, comma-separated string.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Metadata;

namespace Torritix.Astra.Sdk.Transmitter.Common.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using FluentValidation.Results;

    public static class MetadataFluentValidation
    {
        /// <summary>
        /// Returns normally only when all five profiles pass. Otherwise it throws one
        /// System.Exception whose Message holds every failure message.
        /// </summary>
        public static void Validate(MessageProfile messageProfile,
            ApplicationProfile applicationProfile,
            MessageTypeProfile messageTypeProfile, DeviceProfile deviceProfile, EventProfile eventProfile)
        {
            var strResult = new StringBuilder();
            var messageValidator = new MessageProfileValidation();
            var applicationValidator = new ApplicationProfileValidation();
            var messageTypeValidator = new MessageTypeProfileValidation();
            var deviceValidator = new DeviceProfileValidation();
            var eventValidator = new EventProfileValidation();
            // All five validations run before any result is checked, so a caller sees failures
            // from every profile at once, not just the first invalid one.
            ValidationResult messageValidationResult = messageValidator.Validate(messageProfile);
            ValidationResult applicationValidationResult = applicationValidator.Validate(applicationProfile);
            ValidationResult messageTypeValidationResult = messageTypeValidator.Validate(messageTypeProfile);
            ValidationResult deviceValidationResult = deviceValidator.Validate(deviceProfile);
            ValidationResult eventValidationResult = eventValidator.Validate(eventProfile);

            if (!messageValidationResult.IsValid || !applicationValidationResult.IsValid ||
                !messageTypeValidationResult.IsValid || !deviceValidationResult.IsValid ||
                !eventValidationResult.IsValid)
            {
                // Failures are appended in profile order: message, application, message type,
                // device, then event. Within each profile they follow the rule order of its
                // validator.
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

                if (!eventValidationResult.IsValid)
                {
                    failures.AddRange(eventValidationResult.Errors);
                }
                // Two failures, EUID then SoA, produce "{Required EUID property is either missing,
                // null or empty.,Required SoA property is either missing, null or empty.}". There
                // is no space after the joining comma, and the messages may contain commas of
                // their own.
                strResult.Append("{");
                for (var errorIndex = 0; errorIndex < failures.Count; errorIndex++)
                {
                    strResult.Append($"{failures[errorIndex].ErrorMessage}");
                    // The comma is written only between messages. With one failure the result is
                    // "{msg}", with no trailing comma.
                    if (failures.Count > 1 && errorIndex < failures.Count - 1)
                    {
                        strResult.Append(",");
                    }
                }

                strResult.Append("}");
                // Callers receive a plain System.Exception, so the braced message text is the only
                // detail that identifies which properties failed.
                throw new Exception(strResult.ToString());
            }
        }
    }
}
