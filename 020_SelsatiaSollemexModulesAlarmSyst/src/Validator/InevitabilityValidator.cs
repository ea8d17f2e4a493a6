/*
 * Checks the door-module modes of keypads per security area on the project's alarm device. It
 * finds the alarm physical device, takes the keypads of its first alarm sub-device, and buckets
 * each keypad into the security area of its location. Within that area, a keypad goes into a
 * BlockLock, BlockingDevice or None set according to its wireless channel's mode. Each area's sets
 * are then judged against its Inevitability flag, and each breach adds an error message with a
 * navigation link. Nothing is reported when there is no alarm physical device.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    public class InevitabilityValidator : ValidatorBase, IValidator
    {
        /// <summary>
        /// Per-area accumulator: one instance per security area, holding the keypads found there in
        /// each door-module mode. The class has no Equals override, so instances in a HashSet are
        /// distinct by reference.
        /// </summary>
        private class SecurityAreaDoorModuleModes
        {
            internal SecurityAreaDoorModuleModes(ISecurityAreaModel securityArea)
            {
                SecurityArea = securityArea;
                BlockLock = new HashSet<IAlarmComponentModel>();
                BlockingDevice = new HashSet<IAlarmComponentModel>();
                None = new HashSet<IAlarmComponentModel>();
            }

            internal ISecurityAreaModel SecurityArea { get; }

            internal HashSet<IAlarmComponentModel> BlockLock { get; }

            internal HashSet<IAlarmComponentModel> BlockingDevice { get; }

            internal HashSet<IAlarmComponentModel> None { get; }
        }

        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly INavigationRequestCreator navigationRequestCreator;
        private readonly ISecurityAreaService securityAreaService;
        private readonly IAlarmComponentService alarmComponentService;
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;

        public InevitabilityValidator(ICurrentProjectProvider currentProjectProvider, INavigationRequestCreator navigationRequestCreator,
            ISecurityAreaService securityAreaService, IAlarmComponentService alarmComponentService, IDevicesCollectionProvider allDevicesCollectionProvider,
            IBuildingStructureExtractor buildingStructureExtractor)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.navigationRequestCreator = navigationRequestCreator;
            this.securityAreaService = securityAreaService;
            this.alarmComponentService = alarmComponentService;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.buildingStructureExtractor = buildingStructureExtractor;
        }

        protected override void ValidateInternal()
        {
            var alarmSystemDevice = ReceivePhysicalDeviceModel();
            if (alarmSystemDevice != null)
            {
                ValidateDoorModuleRestrictions(alarmSystemDevice);
            }
        }

        /// <summary>
        /// Returns whatever the provider yields for the first match on SystemType Alarm.
        /// ValidateInternal treats null as "no alarm system" and skips all checks.
        /// </summary>
        private IPhysicalDeviceModel ReceivePhysicalDeviceModel()
        {
            return allDevicesCollectionProvider.GetPhysicalDeviceBy((IPhysicalDeviceModel dm) => dm.SystemType == SystemTypeEnum.Alarm);
        }

        /// <summary>
        /// Only the first alarm sub-device of the physical device is searched. With a null device
        /// or no such sub-device, an empty sequence comes back instead of null, so callers can
        /// enumerate it without checks.
        /// </summary>
        private IEnumerable<IAlarmComponentModel> ReceiveComponentsBy(IPhysicalDeviceModel physicalDeviceModel, Func<IAlarmComponentModel, bool> selector)
        {
            var subDevice = (physicalDeviceModel == null) ? null : allDevicesCollectionProvider.GetSubDevices<IAlarmSystemSubDeviceModel>(physicalDeviceModel).FirstOrDefault();
            return subDevice != null 
                ? alarmComponentService.GetComponents(subDevice).Where(selector) 
                : Array.Empty<IAlarmComponentModel>();
        }

        /// <summary>
        /// Every zone returned by GetAllZones gets an entry, even one with no keypads. Such an area
        /// has empty sets, so an inevitable area without keypads still reaches the "no keypad"
        /// error.
        /// </summary>
        private HashSet<SecurityAreaDoorModuleModes> EvaluateDoorModuleModes(IPhysicalDeviceModel physicalDeviceModel)
        {
            HashSet<SecurityAreaDoorModuleModes> result = new HashSet<SecurityAreaDoorModuleModes>();
            // A keypad is any component whose TypeUrn contains "Keypad", matched case-sensitively.
            // The list is materialised because the inner loop walks it once per security area;
            // without ToList the component service would be queried again for every area.
            var keypads = ReceiveComponentsBy(physicalDeviceModel, (IAlarmComponentModel comp) => comp.TypeUrn.Contains("Keypad")).ToList();
            foreach (var securityArea in securityAreaService.GetAllZones<ISecurityAreaModel>())
            {
                SecurityAreaDoorModuleModes areaResult = new SecurityAreaDoorModuleModes(securityArea);
                foreach (var keypadModel in keypads)
                {
                    // Only the first zone associated with the keypad's location counts. The
                    // comparison below uses reference equality on the interface, so it matches
                    // only when the service returns the same instance that GetAllZones produced.
                    var itemSecurityArea = securityAreaService.GetAssociatedZonesByItsLocation<ISecurityAreaModel>(keypadModel).FirstOrDefault();
                    if (itemSecurityArea == securityArea)
                    {
                        AddComponentToAreaResult(ref areaResult, keypadModel);
                    }

                }
                result.Add(areaResult);
            }
            return result;
        }

        /// <summary>
        /// A keypad whose property-store channel is not a KeypadWirelessChannelModel, or whose mode
        /// is null, is dropped and lands in none of the three sets. A mode value outside the three
        /// handled cases is dropped the same way.
        /// </summary>
        private void AddComponentToAreaResult(ref SecurityAreaDoorModuleModes areaResult, IAlarmComponentModel componentModel)
        {
            var channel = alarmComponentService.GetComponentPropertyStoreChannel(componentModel) as KeypadWirelessChannelModel;
            DoorModuleModeType? modelMode = channel?.DoorModuleMode;
            if (!modelMode.HasValue)
                return;

            switch (modelMode)
            {
                case DoorModuleModeType.BlockLock:
                    areaResult.BlockLock.Add(componentModel);
                    break;
                case DoorModuleModeType.BlockingDevice:
                    areaResult.BlockingDevice.Add(componentModel);
                    break;
                case DoorModuleModeType.None:
                    areaResult.None.Add(componentModel);
                    break;
            }
        }

        /// <summary>
        /// Messages follow the HashSet's enumeration order, which is not guaranteed to match the
        /// zone order from the service.
        /// </summary>
        private void ValidateDoorModuleRestrictions(IPhysicalDeviceModel physicalDeviceModel)
        {
            var evaluatedModes = EvaluateDoorModuleModes(physicalDeviceModel);
            foreach (var evaluatedMode in evaluatedModes)
            {
                // For an inevitable area, there are two accepted layouts: exactly one BlockLock
                // keypad with no BlockingDevice keypad, or no BlockLock keypad with at least one
                // BlockingDevice keypad. Keypads in None never affect the outcome.
                if (evaluatedMode.SecurityArea.Inevitability)
                {
                    //Check BlockLock count 1 and no blocking mode in fact ok.
                    if ((evaluatedMode.BlockLock.Count == 1 && evaluatedMode.BlockingDevice.Count == 0) || (evaluatedMode.BlockLock.Count == 0 && evaluatedMode.BlockingDevice.Count > 0))
                        continue;
                    // Example counts (BlockLock, BlockingDevice): (1,0) and (0,3) pass; (0,0)
                    // gives only this "no keypad" error; (2,0) gives the more-than-one error;
                    // (1,1) gives the combination error; (2,1) gives both of the last two, since
                    // those checks are independent ifs.
                    if (evaluatedMode.BlockLock.Count == 0 && evaluatedMode.BlockingDevice.Count == 0)
                    {
                        Add(new ValidationMessage(source: Resources.InevitabilityValidatorError, level: ErrorLevel.Error, text: string.Format(format: Resources.InevitabilityValidatorErrorNoKeypadInBlockLockOrBlockingMode, evaluatedMode.SecurityArea.EntityName), link: CreateAlarmSystemContextNavigationRequest(viewName: "ConfigureSecurityView")));
                        continue;
                    }
                    if (evaluatedMode.BlockLock.Count > 1)
                    {
                        Add(new ValidationMessage(source: Resources.InevitabilityValidatorError, level: ErrorLevel.Error, text: string.Format(
                                format: Resources.InevitabilityValidatorErrorMoreThanOnKeypadInBlockLockMode, evaluatedMode.SecurityArea.EntityName), link: CreateAlarmSystemContextNavigationRequest(viewName: "ConfigureSecurityView")));
                    }
                    if (evaluatedMode.BlockLock.Count >= 1 && evaluatedMode.BlockingDevice.Count > 0)
                    {
                        Add(new ValidationMessage(source: Resources.InevitabilityValidatorError, level: ErrorLevel.Error, text: string.Format(
                                format: Resources.InevitabilityValidatorErrorOneKyepadInBlockLockAndAtLeastOneInBlockingMode, evaluatedMode.SecurityArea.EntityName),
                            link: CreateAlarmSystemContextNavigationRequest(viewName: "ConfigureSecurityView")));
                    }
                }
                else
                {
                    //no blocking of block lock mode allowed.
                    if (evaluatedMode.BlockingDevice.Count <= 0 && evaluatedMode.BlockLock.Count <= 0) continue;

                    foreach (var keypad in evaluatedMode.BlockingDevice)
                    {
                        Add(new ValidationMessage(source: Resources.InevitabilityValidatorError, level: ErrorLevel.Error, text: string.Format(
                                format: Resources.InevitabilityValidatorErrorKeyPadsInBlockingDeviceMode, evaluatedMode.SecurityArea.EntityName), link: CreateBuildingAndDevicesContextNavigationRequest(keypad.Id)));
                    }
                    foreach (var keypad in evaluatedMode.BlockLock)
                    {
                        Add(new ValidationMessage(source: Resources.InevitabilityValidatorError, level: ErrorLevel.Error, text: string.Format(
                                format: Resources.InevitabilityValidatorErrorKeyPadsInBlockingDeviceMode, evaluatedMode.SecurityArea.EntityName), link: CreateBuildingAndDevicesContextNavigationRequest(keypad.Id)));

                    }

                }
            }
        }

        /// <summary>
        /// The path opens the current project, then the alarm container with the alarm context tag,
        /// then the named view with the "ProjectCheck" source. Being an iterator, it reads the
        /// current project id only when the link is enumerated, not when the message is created.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateAlarmSystemContextNavigationRequest(string viewName)
        {
            yield return navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", currentProjectProvider.GetCurrentProjectId());
            yield return navigationRequestCreator.CreateNavigationRequest("AlarmSystemContainer", "MiddleRegion", null, new Dictionary<string, string>
            {
                {
                    "context",
                    NavigationContextTags.Alarm
                }
            });
            yield return navigationRequestCreator.CreateNavigationRequest(viewName, "MiddleRegion", navigationSource: "ProjectCheck");
        }

        /// <summary>
        /// Wrapping the extractor's sequence in an iterator defers the call to
        /// GetNavigationRequestsToTargetWithRoot until the link is enumerated.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateBuildingAndDevicesContextNavigationRequest(ConfigurationServiceClient.Contracts.IIdObject selectedObject)
        {
            foreach (var v in buildingStructureExtractor.GetNavigationRequestsToTargetWithRoot(selectedObject, navigationSource: "ProjectCheck"))
            {
                yield return v;
            }
        }
    }
}
