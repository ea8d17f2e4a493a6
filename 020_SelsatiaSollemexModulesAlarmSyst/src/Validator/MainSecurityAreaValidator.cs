/*
 * Warns when the alarm control unit, or any outdoor wireless siren under it, sits in a security
 * area other than the main one. It finds the physical device of the alarm system type and compares
 * the first security area associated with its location against the main area. It then repeats that
 * check for each outdoor wireless siren component of the device's first sub-device. Each mismatch
 * adds one warning whose navigation requests lead to the device or component concerned. If no
 * alarm device exists, nothing is checked.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal.Localization;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    public class MainSecurityAreaValidator : ValidatorBase, IValidator
    {
        private readonly ISecurityAreaService securityAreaService;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IAlarmComponentService alarmComponentService;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;

        public MainSecurityAreaValidator(ISecurityAreaService securityAreaService, IDevicesCollectionProvider devicesCollectionProvider, IAlarmComponentService alarmComponentService, IBuildingStructureExtractor buildingStructureExtractor)
        {
            this.securityAreaService = securityAreaService;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.alarmComponentService = alarmComponentService;
            this.buildingStructureExtractor = buildingStructureExtractor;
        }

        protected override void ValidateInternal()
        {
            var device = this.devicesCollectionProvider.GetPhysicalDeviceBy(dm => dm.SystemType == SystemTypeEnum.Alarm);
            if (device != null)
            {
                // First throws if the device has no sub-devices, so an alarm device is expected to
                // have at least one.
                var subDevice = this.devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(device).First();

                var securityArea = GetSecurityArea(device);
                var mainSecurityArea = this.securityAreaService.GetMainSecurityArea();
                // A device with no associated security area produces no warning; only a different
                // area does. Areas are compared by Id.
                if (securityArea != null && !securityArea.Id.Equals(mainSecurityArea.Id))
                {
                    var uriNavRequests = this.buildingStructureExtractor.GetNavigationRequestsToTargetWithRoot(device.Id, "ProjectCheck").ToList();
                    this.Add(new ValidationMessage(Resources.MainSecurityAreaValidatorSource, ErrorLevel.Warning, Resources.MainSecurityAreaValidatorControlUnit, uriNavRequests));
                }

                // Only outdoor wireless sirens are checked; other components are filtered out by
                // their concrete model type.
                var components = this.alarmComponentService.GetComponents(subDevice)
                    .Where(cmp => cmp is SirenOutdoorWirelessComponentModel).ToArray();
                if (components != null && components.Any())
                {
                    foreach (var component in components)
                    {
                        var areaModel = GetSecurityArea(component);
                        if (areaModel != null && !areaModel.Id.Equals(mainSecurityArea.Id))
                        {
                            var nav = this.buildingStructureExtractor.GetNavigationRequestsToTargetWithRoot(component.Id, "ProjectCheck");
                            // The siren's entity name is inserted into the message so that several
                            // warnings can be told apart.
                            var message = SafeString.Format(Resources.MainSecurityAreaValidatorComponent, component.EntityName);
                            Add(new ValidationMessage(Resources.MainSecurityAreaValidatorSource, ErrorLevel.Warning, message,
                                nav));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used for both the device and its components. Returns the first security area associated
        /// through the object's location, or null if there is none.
        /// </summary>
        private ISecurityAreaModel GetSecurityArea(IServiceObject device)
        {
            return this.securityAreaService.GetAssociatedZonesByItsLocation<ISecurityAreaModel>(device)
                .FirstOrDefault();
        }
    }
}
