/*
 * Checks the company name in the installer profile against the profile string limit and reports an
 * overlong name with the company-name message.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    internal class MyProfileCompanyNameLengthValidator : MyProfileLengthValidatorBase
    {
        public MyProfileCompanyNameLengthValidator(INavigationService navigationService,
            IDevicesCollectionProvider deviceCollectionProvider, IInstallerInformationModel installerModel)
            : base(navigationService, deviceCollectionProvider, installerModel)
        {
        }

        protected override string GetProperty(IInstallerInformationModel serviceObject)
        {
            // The company name is the value that gets measured; the entity, limit and navigation
            // come from the base classes.
            return serviceObject.CompanyName;
        }

        protected override string GetText()
        {
            return Resources.CompanyNameOfProfileTruncationValidatorMessage;
        }
    }
}
