/*
 * Walks every physical device whose system type is DeviceTpIntercom down to its channel references
 * and adds a warning for each channel reference that is visible but not enabled. The walk is
 * depth-first: physical device, then its sub-devices, then each sub-device's components, and for
 * each component first its own channel references and then those of its sub-components.
 * ValidateInternal, overridden from ValidatorBase, is the only entry point, and the nested Iterate
 * methods share no state beyond the injected services. Findings are collected through the
 * inherited Add method, each tagged with the door communication validator source text.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Validator
{
    public class ChannelRefValidator : ValidatorBase, IValidator
    {
        private readonly IChannelRefService channelRefService;
        private readonly IComponentService componentService;
        private readonly IDevicesCollectionProvider devicesProvider;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;
        /// <summary>
        /// Source label put on every message this validator adds; it is read from the shared
        /// resources once per instance.
        /// </summary>
        private readonly string sourceName = Resources.Resources.DoorCommunicationValidatorSource;

        public ChannelRefValidator(IChannelRefService channelRefService, IComponentService componentService,
            IDevicesCollectionProvider devicesProvider, IBuildingStructureExtractor buildingStructureExtractor)
        {
            this.channelRefService = channelRefService;
            this.componentService = componentService;
            this.devicesProvider = devicesProvider;
            this.buildingStructureExtractor = buildingStructureExtractor;
        }

        protected override void ValidateInternal()
        {
            // Only intercom devices are checked; devices of any other system type are skipped
            // entirely, so their channel references never produce warnings.
            var devices = devicesProvider.GetPhysicalDevicesBy(d => d.SystemType.Equals(SystemTypeEnum.DeviceTpIntercom));
            foreach (var device in devices)
            {
                IterateSubDeviceModels(device);
            }
        }

        private void IterateSubDeviceModels(IPhysicalDeviceModel physicalDeviceModel)
        {
            foreach (ISubDeviceModel subDeviceModel in devicesProvider.GetSubDevices<ISubDeviceModel>(physicalDeviceModel))
            {
                IterateComponentModels(subDeviceModel);
            }
        }

        private void IterateComponentModels(ISubDeviceModel subDeviceModel)
        {
            foreach (IComponentModel componentModel in componentService.GetComponents(subDeviceModel))
            {
                // A component's own channel references are validated before those of its
                // sub-components, so its warnings come first in the collected list.
                IterateChannelRefModels(componentModel);

                IterateSubComponentModels(componentModel);
            }
        }

        private void IterateSubComponentModels(IComponentModel componentModel)
        {
            foreach (ISubComponentModel subComponent in componentService.GetSubComponents(componentModel))
            {
                IterateChannelRefModels(subComponent);
            }
        }

        /// <summary>
        /// Takes the common base type so the same check serves both components and sub-components.
        /// </summary>
        private void IterateChannelRefModels(IComponentModelBase componentModel)
        {
            foreach (IChannelRefModel channelRefModel in channelRefService.GetChannelRefs(componentModel))
            {
                ValidateChannelRefModel(channelRefModel);
            }
        }

        private void ValidateChannelRefModel(IChannelRefModel channelRefModel)
        {
            // Only the combination visible and disabled is reported; a hidden channel reference is
            // ignored whether or not it is enabled.
            if (channelRefModel.Visible && !channelRefModel.Enabled)
            {
                // Navigation requests are built from the channel reference's Id with
                // "ProjectCheck" as root and materialised with ToList, so the message holds a
                // fixed list rather than a deferred query.
                var navigationRequests = buildingStructureExtractor
                    .GetNavigationRequestsToTargetWithRoot(channelRefModel.Id, "ProjectCheck").ToList();
                // The message text is the resource format with the channel reference's EntityName
                // filled into its placeholder.
                Add(new ValidationMessage(sourceName, ErrorLevel.Warning,
                    string.Format(Resources.Resources.ChannelRefValidatorErrorMessage, channelRefModel.EntityName), navigationRequests));
            }
        }
    }
}
