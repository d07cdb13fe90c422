/*
 * Applies FluentValidation rules to a DeviceProfile. Four identifying properties must be non-empty
 * and the nested OsProfile must be present. The OsProfile's OOBE date, version, GEO value and
 * release id are checked only when OsProfile exists.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Metadata;
using FluentValidation;

namespace Torritix.Astra.Sdk.Transmitter.Common.Validations
{
    public class DeviceProfileValidation : AbstractValidator<DeviceProfile>
    {
        public DeviceProfileValidation()
        {
            RuleFor(devProf => devProf.ServiceTag).NotEmpty().WithMessage("Required ST property is either missing, null or empty.");
            RuleFor(devProf => devProf.DeviceActiveID).NotEmpty().WithMessage("Required DAID property is either missing, null or empty.");
            RuleFor(devProf => devProf.Manufacturer).NotEmpty().WithMessage("Required MFA property is either missing, null or empty.");
            RuleFor(devProf => devProf.Model).NotEmpty().WithMessage("Required MDL property is either missing, null or empty.");
            // A null OsProfile fails here with the OS message, and the When guards below then skip
            // the nested rules, so that case yields only this one message.
            RuleFor(devProf => devProf.OsProfile).NotNull().WithMessage("Required OS property is either missing, null or empty.");
            RuleFor(devProf => devProf.OsProfile.OobeDate).NotEmpty().WithMessage("Required OBD property is either missing, null or empty.").When(devProf => devProf.OsProfile != null);
            RuleFor(devProf => devProf.OsProfile.OsVersion).NotEmpty().WithMessage("Required OSV property is either missing, null or empty.").When(devProf => devProf.OsProfile != null);
            // GeoId passes at 0 or above, so 0 is accepted and -1 fails with the GEO message.
            RuleFor(devProf => devProf.OsProfile.GeoId).GreaterThanOrEqualTo(0).WithMessage("Required GEO property is either missing, null or empty.").When(devProf => devProf.OsProfile != null);
            RuleFor(devProf => devProf.OsProfile.ReleaseId).NotEmpty().WithMessage("Required ReleaseId property is either missing, null or empty.").When(devProf => devProf.OsProfile != null);
        }
    }
}
