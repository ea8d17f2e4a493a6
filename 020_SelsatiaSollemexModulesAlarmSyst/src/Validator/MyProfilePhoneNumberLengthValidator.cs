/*
 * Checks the installer's telephone number against a separate keypad limit for telephone numbers,
 * which replaces the general profile string limit. An overlong number is reported with the
 * phone-number message.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    internal class MyProfilePhoneNumberLengthValidator : MyProfileLengthValidatorBase
    {
        public MyProfilePhoneNumberLengthValidator(INavigationService navigationService, IDevicesCollectionProvider deviceCollectionProvider, IInstallerInformationModel installerModel) 
            : base(navigationService, deviceCollectionProvider, installerModel)
        {
        }

        protected override int Length
        {
            // Overrides the profile default, so a phone number is measured against a different
            // settings value than the company name.
            get { return Settings.Default.MaxKeyPadSupportedTelefoneNumberStringLength; }
        }

        protected override string GetProperty(IInstallerInformationModel serviceObject)
        {
            return serviceObject.TelephoneNumber;
        }

        protected override string GetText()
        {
            return Resources.PhoneNumberOfProfileTruncationValidatorMessage;
        }
    }
}
