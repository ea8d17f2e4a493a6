/*
 * Shared base for the validators that check fields of the single installer profile passed in at
 * construction.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    internal abstract class MyProfileLengthValidatorBase : AlarmSystemLengthValidatorBase<IInstallerInformationModel>
    {
        protected MyProfileLengthValidatorBase(INavigationService navigationService, IDevicesCollectionProvider deviceCollectionProvider, IInstallerInformationModel installerModel) 
            : base(navigationService, deviceCollectionProvider)
        {
            InstallerInformationModel = installerModel;
        }

        protected override int Length
        {
            // Default limit for profile fields, read from application settings. Subclasses such as
            // the phone number validator override it with their own limit.
            get { return Settings.Default.MaxKeypadSupportedStringLength; }
        }

        protected IInstallerInformationModel InstallerInformationModel
        {
            get; private set;
        }

        protected override IEnumerable<IInstallerInformationModel> GetEntitiesForValidationInternal()
        {
            // Only the one installer model given to the constructor is validated.
            yield return InstallerInformationModel;
        }

        protected override IEnumerable<INavigationRequest> GetNavigationSteps(IInstallerInformationModel serviceObject)
        {
            // Profile findings carry no navigation steps.
            yield break;
        }
    }
}
