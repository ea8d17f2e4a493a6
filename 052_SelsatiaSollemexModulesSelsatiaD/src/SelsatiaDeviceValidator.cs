/*
 * Adds an info-level validation message for each physical device whose EntityName is shared with
 * at least one other device. Each message carries navigation requests that lead to that device
 * under the "ProjectCheck" root.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using System;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice
{
    public class SelsatiaDeviceValidator : ValidatorBase, IValidator
    {
        private readonly IDevicesCollectionProvider devicesProvider;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;

        public SelsatiaDeviceValidator(IDevicesCollectionProvider allDevicesCollectionProvider, IBuildingStructureExtractor buildingStructureExtractor)
        {
            devicesProvider = allDevicesCollectionProvider;
            this.buildingStructureExtractor = buildingStructureExtractor;
        }

        protected override void ValidateInternal()
        {
            var source = Properties.Resources.SelsatiaDeviceValidatorErrorSource;
            foreach (var device in devicesProvider.GetAllPhysicalDevices())
            {
                // Names "A", "A", "B" give counts 2, 2, 1, so both "A" devices get a message and
                // "B" gets none; names are compared with InvariantCulture.
                if (devicesProvider.GetAllPhysicalDevices().Count(curdev => curdev.EntityName.Equals(device.EntityName, StringComparison.InvariantCulture)) > 1)
                {
                    var requests = buildingStructureExtractor.GetNavigationRequestsToTargetWithRoot(device.Id, "ProjectCheck").ToList();
                    Add(new ValidationMessage(source, ErrorLevel.Info, string.Format(Properties.Resources.not_a_valid_Name, device.EntityName), requests));
                }
            }                    
        }
    }
}
