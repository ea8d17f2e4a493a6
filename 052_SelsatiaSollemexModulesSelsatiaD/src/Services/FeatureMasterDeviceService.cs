/*
 * Makes sure a feature-master sub-device exists among physical devices whose package reports the
 * FeatureMaster feature as available. MustBeNewFeatureMaster says whether a supporting device
 * arrives in a project where no sub-device is flagged yet. SetProjectFeatureMasterDevice runs
 * after devices are removed and flags a sub-device from what remains if none is flagged. Device
 * and sub-device lists come from devicesCollectionProvider, and feature support comes from
 * packageService. Every flag change goes through ActivateFeatureMaster, which persists through the
 * caller's repository.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Services
{
    /// <inheritdoc />
    public class FeatureMasterDeviceService : IFeatureMasterDeviceService
    {
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IPackageService packageService;

        /// <inheritdoc />
        public FeatureMasterDeviceService(IDevicesCollectionProvider devicesCollectionProvider, IPackageService packageService)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.packageService = packageService;
        }

        /// <inheritdoc />
        public bool MustBeNewFeatureMaster(IPhysicalDeviceModel deviceModel)
        {
            // An unsupported device never becomes feature master, so it falls straight through to
            // false.
            if (IsSupportingFeatureMasterFeature(deviceModel))
            {
                // This looks at sub-devices of every physical device in the project, not only the
                // supporting ones.
                var projectsSubDevices = GetProjectsSubDevices();
                if (projectsSubDevices != null)
                {
                    var featureMasterSubDevices =
                        projectsSubDevices.Where(subDevice => subDevice.IsFeatureMaster).ToArray();
                    if (featureMasterSubDevices != null)
                    {
                        // For example, if the project's sub-devices are S1 and S2 and both are
                        // unflagged, the result is true; if S2 is flagged, it is false.
                        return !featureMasterSubDevices.Any();
                    }
                }
            }

            return false;
        }

        /// <inheritdoc />
        public void SetSubDeviceAsFeatureMaster(IRepository repository, ISubDeviceModel subDeviceModel)
        {
            ActivateFeatureMaster(repository, subDeviceModel);
        }

        /// <inheritdoc />
        public void SetProjectFeatureMasterDevice(IPhysicalDeviceModel[] removedItems, IRepository repository)
        {
            // Removed devices are matched against the project's devices by Id.Id. If the provider
            // returns null, nothing is changed.
            var remainingDevices = devicesCollectionProvider.GetAllPhysicalDevices()?.Where(device =>
                    removedItems.Any(removed => removed.Id.Id.Equals(device.Id.Id)) == false)
                .ToArray();
            if (remainingDevices != null)
            {
                // Only devices that support the feature may hold the flag, so sub-devices of other
                // devices are ignored.
                var innerRemainingDevices = remainingDevices.Where(IsSupportingFeatureMasterFeature).ToArray();
                if (innerRemainingDevices != null)
                {
                    var remainingSubDevices = GetSubDevices(innerRemainingDevices);
                    if (remainingSubDevices != null && remainingSubDevices.Any())
                    {
                        // When some remaining supporting sub-device is already flagged, it is kept
                        // and nothing is written.
                        if (!remainingSubDevices.Any(subDevice => subDevice.IsFeatureMaster))
                        {
                            // The pick follows provider order: the devices first, then each
                            // device's sub-devices. For example, with D1 unsupported and D2
                            // supported with unflagged S1 and S2, S1 becomes feature master.
                            ActivateFeatureMaster(repository, remainingSubDevices.First());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only sets the flag and never clears it on other sub-devices. Update runs only when the
        /// flag actually changes.
        /// </summary>
        private static void ActivateFeatureMaster(IRepository repository, ISubDeviceModel subDeviceModel)
        {
            if (!subDeviceModel.IsFeatureMaster)
            {
                subDeviceModel.IsFeatureMaster = true;
                repository.Update(subDeviceModel);
            }
        }

        /// <summary>
        /// Yields an empty array rather than null when the provider returns no device collection.
        /// </summary>
        private ISubDeviceModel[] GetProjectsSubDevices()
        {
            var physicalDevices = devicesCollectionProvider.GetAllPhysicalDevices()?.ToArray();
            if (physicalDevices != null)
            {
                var getSubDevices = GetSubDevices(physicalDevices);
                if (getSubDevices != null)
                {
                    return getSubDevices.ToArray();
                }
            }

            return System.Array.Empty<ISubDeviceModel>();
        }

        private ISubDeviceModel[] GetSubDevices(IEnumerable<IPhysicalDeviceModel> physicalDeviceModels)
        {
            // Flattens each device's sub-devices into one array, in device order.
            return physicalDeviceModels.SelectMany(device => 
                devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(device)
            ).ToArray();
        }


        private bool IsSupportingFeatureMasterFeature(IPhysicalDeviceModel physicalDevice)
        {
            var packageDevice = packageService.GetDevice(physicalDevice.PackageId);
            {
                // Only an explicit Available of true counts. A missing package device or a null
                // feature entry gives false.
                return packageDevice?.Features[FeatureEnum.FeatureMaster]?.Available == true;
            }
        }
    }
}
