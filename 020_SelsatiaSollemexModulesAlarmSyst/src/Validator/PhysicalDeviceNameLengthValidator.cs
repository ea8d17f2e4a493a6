/*
 * Checks the entity name of the default physical device against the length limit. When the name is
 * too long, the user is pointed to that device's location in the project.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    internal class PhysicalDeviceNameLengthValidator : AlarmSystemLengthValidatorBase<IPhysicalDeviceModel>
    {
        public PhysicalDeviceNameLengthValidator(INavigationService navigationService,
            IDevicesCollectionProvider deviceCollectionProvider)
            : base(navigationService, deviceCollectionProvider)
        {
        }

        protected override string GetProperty(IPhysicalDeviceModel serviceObject)
        {
            return serviceObject.EntityName;
        }

        protected override IEnumerable<INavigationRequest> GetNavigationSteps(IPhysicalDeviceModel serviceObject)
        {
            // Unlike the other validators, this method is not an iterator, so the location
            // requests are built as soon as it is called.
            return NavigationService.CreateNavigationRequestToLocation(serviceObject, "ProjectCheck");
        }

        protected override string GetText()
        {
            return Resources.NameOfPhysicalDeviceTruncationValidatorMessage;
        }

        protected override IEnumerable<IPhysicalDeviceModel> GetEntitiesForValidationInternal()
        {
            // Only the default physical device is checked; other physical devices are not
            // enumerated here.
            yield return GetDefaultPhysicalDevice();
        }
    }
}
