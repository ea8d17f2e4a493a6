/*
 * Checks that every physical device in the project that has a device ID carries the same firmware
 * version as the matching discovered device, and collects an error message for each mismatch.
 * Validate clears Messages, looks up each device through the device resolver and returns false if
 * any mismatch was found. Each message carries navigation requests built by
 * CreateNavigationRequest, which lead from the opened project to the device's place in the
 * building structure.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Exceptions;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class CommissioningValidator : IValidator
    {
        private readonly IBuildingStructureExtractor buildingStructureExtractor;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly INavigationRequestCreator navigationRequestCreator;
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly IDeviceResolver deviceResolver;

        public CommissioningValidator(IDevicesCollectionProvider allDevicesCollectionProvider, ICurrentProjectProvider currentProjectProvider, INavigationRequestCreator navigationRequestCreator, IDeviceResolver deviceResolver, IBuildingStructureExtractor buildingStructureExtractor)
        {
            this.deviceResolver = deviceResolver;
            this.buildingStructureExtractor = buildingStructureExtractor;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.currentProjectProvider = currentProjectProvider;
            this.navigationRequestCreator = navigationRequestCreator;
            Messages = new SelsatiaObservableCollection<ValidationMessage>();
        }

        public bool Validate()
        {
            var result = true;
            // Messages is changed only through Dispatch.Action, both when it is cleared here and
            // when it is filled below, so results from an earlier run are dropped first.
            Dispatch.Action(() => Messages.Clear());
            // Devices with a null or empty device ID are skipped, so a project with no other
            // devices validates as true.
            foreach (var deviceModel in allDevicesCollectionProvider.GetAllPhysicalDevices().Where(d => !string.IsNullOrEmpty(d.DeviceId)))
            {
                try
                {
                    // For example, project version 1.0 against discovered version 1.1 adds one
                    // Error message naming both versions and makes the whole run return false. The
                    // resolver is asked again on the next line to get the text.
                    if (deviceModel.FirmwareVersion != deviceResolver.GetDiscoveredDeviceById(deviceModel.DeviceId).FirmwareVersion)
                    {
                        var validatorMessage = SafeString.Format(Resources.Resources.DeviceVersionProjectDeviceVersionMismatch, deviceModel.FirmwareVersion, deviceResolver.GetDiscoveredDeviceById(deviceModel.DeviceId).FirmwareVersion);
                        Dispatch.Action(() => Messages.Add(new ValidationMessage(deviceModel.EntityName, ErrorLevel.Error, validatorMessage, CreateNavigationRequest(deviceModel))));

                        result = false;
                    }
                }
                catch (DeviceResolverException)
                {
                    // A device the resolver cannot find raises DeviceResolverException. It is left
                    // out without a message and does not change the result.
                    continue;
                }
            }

            return result;
        }

        private IEnumerable<INavigationRequest> CreateNavigationRequest(IPhysicalDeviceModel selectedTarget = null)
        {
            // Order matters here: the opened project comes first, then the devices area with its
            // context and breadcrumb name, then the requests that lead to the selected item. With
            // no target, only the first two requests are returned.
            var navigationRequests = new List<INavigationRequest>();
            var currentProjectId = currentProjectProvider.GetCurrentProjectId();
            navigationRequests.Add(navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", currentProjectId, null));
            navigationRequests.Add(navigationRequestCreator.CreateNavigationRequest("KnxContainer", "MiddleRegion", null, new Dictionary<string, string>
            {
                { "context", NavigationContextTags.GeneralBuildingsAndDevices },
                { "breadcrumbname", Resources.Resources.KnxDevicesTileName }
            }));
            if (selectedTarget != null)
            {
                navigationRequests.AddRange(buildingStructureExtractor.GetNavigationRequestsForSelectedItem(selectedTarget.Id));
            }

            return navigationRequests;
        }

        public SelsatiaObservableCollection<ValidationMessage> Messages { get; }
    }
}
