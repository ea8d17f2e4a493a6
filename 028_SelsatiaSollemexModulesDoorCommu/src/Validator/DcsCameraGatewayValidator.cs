/*
 * Runs a project check that flags door stations whose door station channel is linked to a camera
 * gateway channel. It walks every DCS physical device and then each of its sub-devices. Only
 * sub-devices that carry both a door station and a camera gateway component are examined further.
 * For each door station there with a camera sub-component, the associated channel refs of every
 * door station channel are checked. Each ref whose parent component is a camera gateway adds one
 * error message that points to the door station. Messages are collected through the base class's
 * Add.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Validator
{
    public class DcsCameraGatewayValidator : ValidatorBase, IValidator
    {
        /// <summary>
        /// All URN checks are substring matches with Contains. This prefix ends in a dot, so any
        /// door station type below it matches.
        /// </summary>
        private const string DoorStationTypeUrn = "de.selsatia.schema.components.DCS.DoorStation.";
        private const string CameraGatewayTypeUrn = "de.selsatia.schema.components.DCS.CameraGateway";
        private const string CameraTypeUrn = "de.selsatia.schema.components.DCS.Camera";
        private const string DoorStationChannelUrn = "de.selsatia.schema.channels.DCS.DoorStation";

        private readonly IComponentService componentService;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;
        private readonly IChannelRefService channelRefService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly string sourceName = Resources.Resources.DoorCommunicationValidatorSource;

        public DcsCameraGatewayValidator(
            IComponentService componentService,
            IDevicesCollectionProvider devicesCollectionProvider,
            IBuildingStructureExtractor buildingStructureExtractor,
            IChannelRefService channelRefService,
            IRepositoryFactory repositoryFactory)
        {
            this.componentService = componentService;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.buildingStructureExtractor = buildingStructureExtractor;
            this.channelRefService = channelRefService;
            this.repositoryFactory = repositoryFactory;
        }

        protected override void ValidateInternal()
        {
            var physicalDevices = devicesCollectionProvider.GetPhysicalDevicesBy(d => d.SystemType.Equals(SystemTypeEnum.Dcs));
            foreach (var physicalDeviceModel in physicalDevices)
            {
                IterateSubDeviceModels(physicalDeviceModel);
            }
        }

        private void IterateSubDeviceModels(IPhysicalDeviceModel physicalDeviceModel)
        {
            var subDevices = devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(physicalDeviceModel);
            foreach (var subDeviceModel in subDevices)
            {
                CheckComponents(subDeviceModel);
            }
        }

        private void CheckComponents(ISubDeviceModel subDeviceModel)
        {
            var components = componentService.GetComponents(subDeviceModel);
            // Both checks use the sub-device's full component list, so the door station and the
            // gateway only need to share the sub-device, not be linked to each other.
            if (components.Any(c => c.TypeUrn.Contains(DoorStationTypeUrn)))
                if (components.Any(c => c.TypeUrn.Contains(CameraGatewayTypeUrn)))
                    IterateDoorstations(components.Where(c => c.TypeUrn.Contains(DoorStationTypeUrn)));
        }

        private void IterateDoorstations(IEnumerable<IComponentModel> components)
        {
            foreach (var component in components)
            {
                // Because of the substring match, a sub-component whose URN contains the camera
                // gateway URN also counts as a camera here.
                if (componentService.GetSubComponents(component).Any(sub => sub.TypeUrn.Contains(CameraTypeUrn)))
                    componentService.GetChannels(component).Where(c => c.TypeUrn.Contains(DoorStationChannelUrn)).ForEach(channel => ValidateChannelAssociatedChannelRefs(channel, component));
            }
        }

        private void ValidateChannelAssociatedChannelRefs(IChannelModel channel, IComponentModelBase component)
        {
            // One repository is created per channel and used only to resolve the parents of its
            // refs. It is disposed after the loop.
            using (var repository = repositoryFactory.CreateRepository())
            {
                var associatedChannelRefModels = channelRefService.GetAssociatedChannelRefs(channel);
                foreach (var associatedChannelRefModel in associatedChannelRefModels)
                {
                    var parentComponent = repository.GetParent<IComponentModelBase>(associatedChannelRefModel);
                    if (!parentComponent.TypeUrn.Contains(CameraGatewayTypeUrn))
                        continue;
                    // The navigation requests lead to the door station, not the gateway, so the
                    // message opens the offending door station.
                    var navigationRequests = buildingStructureExtractor.GetNavigationRequestsToTargetWithRoot(component.Id, "ProjectCheck").ToList();
                    // One error is added per gateway-owned ref. A door station channel linked to
                    // two gateway channels therefore yields two identical messages.
                    Add(new ValidationMessage(sourceName, ErrorLevel.Error, string.Format(Resources.Resources.DcsCameraGatewayValidationErrorMessage, component.EntityName), navigationRequests));
                }
            }
        }
    }
}
