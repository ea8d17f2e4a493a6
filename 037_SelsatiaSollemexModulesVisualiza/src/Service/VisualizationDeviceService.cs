/*
 * Decides which visualization sub-device in the project carries the IsVisuMaster flag, and writes
 * each flag change through the caller's repository. Every public method first builds a fresh
 * snapshot with CreateVisuDevicesList. The snapshot maps visualization sub-devices to their
 * physical devices and splits them into full hosts, whose package offers visualization host
 * software, and secondary ones. Devices whose package sets NoVisuHost are in neither list.
 * Activation clears the flags held under other physical devices before setting the chosen one,
 * while deactivation moves the flag to the first entry of another device. Flags are changed in
 * place on the snapshot's objects, and nothing is kept between calls.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Modules.Visualization.Models;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.Visualization.Service
{
    public class VisualizationDeviceService : IVisualizationDeviceService, IWeakEventListenerHost
    {
        /// <summary>
        /// Source of all physical devices and their sub-devices, read again on every snapshot.
        /// </summary>
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        /// <summary>
        /// Looked up by a physical device's PackageId to read its feature flags for host software
        /// and NoVisuHost.
        /// </summary>
        private readonly IPackageService packageService;
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        /// <summary>
        /// A sub-device counts as a visualization device only if Visu is among its application
        /// types. GetVisuSubDevices uses the same test as MustBeNewVisuMaster.
        /// </summary>
        private readonly Predicate<ISubDeviceModel> isVisuableDevice = subDevice =>
            subDevice.ApplicationTypes.Contains(ApplicationType.Visu);

        public VisualizationDeviceService(IDevicesCollectionProvider devicesCollectionProvider, IPackageService packageService)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.packageService = packageService;
        }

        /// <summary>
        /// Returns true only for a visualization sub-device, and only while no full host exists in
        /// the project. The physical device must then either be able to host itself, or be the
        /// first visualization device at all and not be marked NoVisuHost. In every other case it
        /// returns false.
        /// </summary>
        public bool MustBeNewVisuMaster(IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel)
        {
            if (isVisuableDevice(subDeviceModel))
            {
                var visuDevicesList = CreateVisuDevicesList();
                if (!visuDevicesList.MasterList.Any())
                {
                    if (CheckVisuMasterPossibility(deviceModel))
                    {
                        return true; //first device found and can be visu master 
                    }

                    // With no full host, a device without host software still becomes host if no
                    // secondary device exists either and its package does not set NoVisuHost.
                    if (!visuDevicesList.SlaveList.Any() && !IsNoVisuHost(deviceModel))
                    {
                        return true; //first device found but can not be visu master -> activate slave!
                    }
                }
            }

            return false;
        }

        public void SetProjectVisuMasterDevice(IPhysicalDeviceModel[] removedItems, IRepository repository)
        {
            var visuDevicesList = CreateVisuDevicesList(removedItems);
            // Reassigns the role only when a non-empty list has no flagged entry, and secondary
            // devices only while no full host is flagged. After removals, for example two full
            // hosts left and neither flagged, the first full host is made host. Full hosts are
            // preferred over secondary ones.
            if (!visuDevicesList.MasterList.Any(device => device.Key.IsVisuMaster)
                && (visuDevicesList.MasterList.Any()
                    || (visuDevicesList.SlaveList.Any()
                        && !visuDevicesList.SlaveList.Any(device => device.Key.IsVisuMaster))))
            {
                var visuSubDevice = visuDevicesList.MasterList.Keys.FirstOrDefault() ??
                                    visuDevicesList.SlaveList.Keys.FirstOrDefault();
                if(visuSubDevice!=null)
                    ActivateVisuMaster(visuSubDevice, visuDevicesList, repository);
            }
        }

        /// <summary>
        /// Looks up the physical device owning the sub-device in the snapshot. If it is in neither
        /// list, that lookup yields null, so every flagged entry in both lists is cleared before
        /// this one is flagged.
        /// </summary>
        public void SetSubDeviceAsVisuMaster(IRepository repository, ISubDeviceModel newVisuSubDevice)
        {
            var visuDevicesList = CreateVisuDevicesList();
            ActivateVisuMaster(newVisuSubDevice, visuDevicesList, repository);
        }

        /// <summary>
        /// Tries to give (activate true) or take away (activate false) the host role for a physical
        /// device. It checks three rejection rules in order, and each returns a Warning with the
        /// old host unchanged. Otherwise it changes the flags and reports an Info result naming the
        /// old and new hosts.
        /// </summary>
        public IUpdateVisualizationMasterResult UpdateVisuDevicesList(IRepository repository,
            IPhysicalDeviceModel deviceModel, bool activate)
        {
            var visuDevicesList = CreateVisuDevicesList();

            var oldVisuMasterDevice = GetActiveMaster(visuDevicesList);

            // The count is of sub-devices, not physical devices. For example, one full host
            // sub-device and any number of secondary ones blocks turning off a device that has
            // host software.
            if (activate == false && CheckVisuMasterPossibility(deviceModel) && visuDevicesList.MasterList.Count == 1)
            {
                return new UpdateVisualizationMasterResult
                {
                    Message = string.Format(Resources.Resources.VisuMasterUpdateFailedOnlyOneVisuForAll,
                        deviceModel.EntityName),
                    OldMaster = oldVisuMasterDevice,
                    NewMaster = oldVisuMasterDevice,
                    Result = InfoMessageEventLevel.Warning
                };
            }

            // A device without host software may not take the role while at least one full host
            // entry exists.
            if (activate == true && !CheckVisuMasterPossibility(deviceModel) && visuDevicesList.MasterList.Count >= 1)
            {
                return new UpdateVisualizationMasterResult
                {
                    Message = string.Format(Resources.Resources.VisuMasterUpdateFailedThereIsOneVisuForAll,
                        deviceModel.EntityName),
                    OldMaster = oldVisuMasterDevice,
                    NewMaster = oldVisuMasterDevice,
                    Result = InfoMessageEventLevel.Warning
                };
            }

            // With exactly one visualization sub-device in the whole project, counted across both
            // lists, the role cannot be removed.
            if (!activate
                && ((visuDevicesList.MasterList.Count == 1 && visuDevicesList.SlaveList.Count == 0)
                    || (visuDevicesList.MasterList.Count == 0 && visuDevicesList.SlaveList.Count == 1)))
            {
                return new UpdateVisualizationMasterResult
                {
                    Message = string.Format(Resources.Resources.VisuMasterUpdateFailedThereHasToBeOneVisuMaster,
                        deviceModel.EntityName),
                    OldMaster = oldVisuMasterDevice,
                    NewMaster = oldVisuMasterDevice,
                    Result = InfoMessageEventLevel.Warning
                };
            }

            if (activate)
            {
                ActivateVisuMaster(deviceModel, visuDevicesList, repository);
            }
            else
            {
                // Deactivation hands the flag to another physical device first, then clears this
                // device's own first entry, searching full hosts before secondary ones.
                DeactivateVisuMaster(deviceModel, visuDevicesList, repository);
            }

            // The flags on the same sub-device objects were changed in place, so reading the list
            // again shows the new host. Either is null if nothing is flagged, and the message then
            // shows an empty name for it.
            var newVisuMasterDevice = GetActiveMaster(visuDevicesList);


            return new UpdateVisualizationMasterResult
            {
                Message = string.Format(Resources.Resources.VisuMasterUpdateSuccess,
                    oldVisuMasterDevice?.EntityName, newVisuMasterDevice?.EntityName),
                OldMaster = oldVisuMasterDevice,
                NewMaster = newVisuMasterDevice,
                Result = InfoMessageEventLevel.Info
            };
        }

        /// <summary>
        /// The active host is the physical device of the first flagged entry in the full host list,
        /// or else in the secondary list.
        /// </summary>
        private IPhysicalDeviceModel GetActiveMaster(
            VisualizationDeviceService.VisualizationMasterSlaveList devicesList)
        {
            return GetActiveMaster(devicesList.MasterList) ?? GetActiveMaster(devicesList.SlaveList);
        }

        private IPhysicalDeviceModel GetActiveMaster(IDictionary<ISubDeviceModel, IPhysicalDeviceModel> devicesList)
        {
            // On no match, FirstOrDefault returns a default pair whose Value is null, so null
            // means no flagged entry.
            return devicesList.FirstOrDefault(entry => entry.Key.IsVisuMaster).Value;
        }

        private IEnumerable<ISubDeviceModel> GetVisuSubDevices(IPhysicalDeviceModel physicalDevice)
        {
            return devicesCollectionProvider.GetSubDevicesBy<ISubDeviceModel>(physicalDevice,
                subDevice => isVisuableDevice(subDevice));
        }

        /// <summary>
        /// Builds the sub-device-to-physical-device map, skipping any physical device whose Id
        /// matches an excluded one.
        /// </summary>
        private IDictionary<ISubDeviceModel, IPhysicalDeviceModel> GetVisuSubDevices(
            IEnumerable<IPhysicalDeviceModel> excludedModels = null)
        {
            return devicesCollectionProvider.GetAllPhysicalDevices()
                .Where(physical => excludedModels?.Any(device => device.Id.Equals(physical.Id)) != true)
                .SelectMany(physical =>
                    GetVisuSubDevices(physical).Select(subDevice => new {subDevice, physical}))
                .ToDictionary(entry => entry.subDevice, entry => entry.physical);
        }

        /// <summary>
        /// A device can host only when it is not NoVisuHost and its package reports the host
        /// software feature as available.
        /// </summary>
        private bool CheckVisuMasterPossibility(IPhysicalDeviceModel physicalDevice)
        {
            if (IsNoVisuHost(physicalDevice)) return false;

            // If the package is not found, the comparison is null == true, so the result is false.
            return packageService.GetDevice(physicalDevice.PackageId)?.Features[FeatureEnum.VisualisationMasterSoftware]?.Available ==
                   true;
        }

        /// <summary>
        /// Only an explicit Available of true counts. A missing package or a null Available gives
        /// false.
        /// </summary>
        private bool IsNoVisuHost(IPhysicalDeviceModel physicalDevice)
        {
            bool? available = packageService.GetDevice(physicalDevice.PackageId)?.Features[FeatureEnum.NoVisuHost]
                ?.Available;
            return available.HasValue && available.Value;
        }

        private void ActivateVisuMaster(IPhysicalDeviceModel deviceModel,
            VisualizationDeviceService.VisualizationMasterSlaveList visuDevicesList,
            IRepository repository)
        {
            // Picks the first visualization sub-device of the physical device, searching full
            // hosts before secondary ones. If the device has none, the key is null and nothing is
            // changed.
            var subDeviceModel = visuDevicesList.MasterList
                                     .FirstOrDefault(entry => entry.Value.Equals(deviceModel)).Key ??
                                 visuDevicesList.SlaveList
                                     .FirstOrDefault(entry => entry.Value.Equals(deviceModel))
                                     .Key;

            if (subDeviceModel == null)
                return;

            ActivateVisuMaster(deviceModel, subDeviceModel, visuDevicesList, repository);
        }

        /// <summary>
        /// Finds the physical device that owns the given sub-device in either list, then runs the
        /// shared activation step.
        /// </summary>
        private void ActivateVisuMaster(ISubDeviceModel subDeviceModel,
            VisualizationDeviceService.VisualizationMasterSlaveList visuDevicesList,
            IRepository repository)
        {
            var deviceModel = visuDevicesList.MasterList
                                  .FirstOrDefault(entry => entry.Key.Equals(subDeviceModel)).Value ??
                              visuDevicesList.SlaveList
                                  .FirstOrDefault(entry => entry.Key.Equals(subDeviceModel))
                                  .Value;

            ActivateVisuMaster(deviceModel, subDeviceModel, visuDevicesList, repository);
        }

        private void ActivateVisuMaster(IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel,
            VisualizationDeviceService.VisualizationMasterSlaveList visuDevicesList,
            IRepository repository)
        {
            // Only entries under other physical devices are cleared, so sub-devices of the same
            // physical device keep any flag they already have.
            DeactivateVisuMaster(deviceModel, visuDevicesList.MasterList, repository);
            DeactivateVisuMaster(deviceModel, visuDevicesList.SlaveList, repository);

            subDeviceModel.IsVisuMaster = true;
            // The new flag is set after the clearing steps, so the chosen sub-device is never
            // reset by them.
            repository.Update(subDeviceModel);
        }


        private void DeactivateVisuMaster(IPhysicalDeviceModel deviceModel,
            IDictionary<ISubDeviceModel, IPhysicalDeviceModel> visuDevices, IRepository repository)
        {
            //devices to reset "IsVisuMaster"
            var subDevicesToReset = visuDevices
                .Where(entry => !entry.Value.Equals(deviceModel) && entry.Key.IsVisuMaster).Select(entry => entry.Key);

            foreach (var subDevice in subDevicesToReset)
            {
                subDevice.IsVisuMaster = false;
                repository.Update(subDevice);
            }
        }


        /// <summary>
        /// The replacement host is the first entry belonging to any other physical device, full
        /// hosts first. For example, with a full host A, the flag moves to A's sub-device before
        /// the current device's flag is cleared.
        /// </summary>
        private void DeactivateVisuMaster(IPhysicalDeviceModel deviceModel,
            VisualizationDeviceService.VisualizationMasterSlaveList visuDevicesList, IRepository repository)
        {
            //other devices to set "IsVisuMaster"
            var subDeviceToSet = visuDevicesList.MasterList
                                     .FirstOrDefault(entry => !entry.Value.Equals(deviceModel))
                                     .Key ?? visuDevicesList.SlaveList
                                     .FirstOrDefault(entry => !entry.Value.Equals(deviceModel))
                                     .Key;

            // The replacement is flagged whether or not the current device held the role.
            subDeviceToSet.IsVisuMaster = true;
            repository.Update(subDeviceToSet);

            //current device to be reset "IsVisuMaster"
            var subDeviceToReset = visuDevicesList.MasterList
                                       .FirstOrDefault(entry => entry.Value.Equals(deviceModel))
                                       .Key ?? visuDevicesList.SlaveList
                                       .FirstOrDefault(entry => entry.Value.Equals(deviceModel))
                                       .Key;

            subDeviceToReset.IsVisuMaster = false;
            repository.Update(subDeviceToReset);
        }


        /// <summary>
        /// With no argument, params gives an empty array, so every physical device is included.
        /// </summary>
        private VisualizationDeviceService.VisualizationMasterSlaveList CreateVisuDevicesList(
            params IPhysicalDeviceModel[] excludedDevices)
        {
            var visuDevices = GetVisuSubDevices(excludedDevices);

            // An entry goes to the full host list when its physical device passes
            // CheckVisuMasterPossibility.
            var masterList =visuDevices
                .Where(entry => CheckVisuMasterPossibility(entry.Value) && !IsNoVisuHost(entry.Value))
                .ToDictionary(entry => entry.Key, entry => entry.Value);


            return new VisualizationDeviceService.VisualizationMasterSlaveList
            {
                MasterList = masterList,
                SlaveList = visuDevices.Where(entry => !masterList.ContainsKey(entry.Key) && !IsNoVisuHost(entry.Value))
                    .ToDictionary(entry => entry.Key, entry => entry.Value)
            };
        }

        /// <summary>
        /// Holds the two maps from sub-device to physical device that make up one snapshot. Callers
        /// change flags on the referenced objects but never change the maps themselves.
        /// </summary>
        private class VisualizationMasterSlaveList
        {
            public IDictionary<ISubDeviceModel, IPhysicalDeviceModel> MasterList { get; set; }
            public IDictionary<ISubDeviceModel, IPhysicalDeviceModel> SlaveList { get; set; }
        }
    }
}
