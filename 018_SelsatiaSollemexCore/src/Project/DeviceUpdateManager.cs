/*
 * Upgrades project devices whose firmware a built-in rule declares too old, using the newest
 * package in the available device catalog. UpdateDevicesToCurrentCompatibleVersions walks every
 * device under each system settings entry of the project and asks RequiredUpdateDevicePackage for
 * a target. That method looks up a rule by device type and current major version, returning null
 * when none applies. When a rule applies, it returns the catalog's latest package if it is newer
 * than the device and reaches the rule's minimum. Otherwise it throws
 * MissingDeviceCatalogItemException. Each returned package is handed to the injected update
 * operation, whose results are collected.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Types;
using MissingDeviceCatalogItemException = Selsatia.Sollemex.Universal.Exceptions.MissingDeviceCatalogItemException;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Project
{
    public class DeviceUpdateManager : IDeviceUpdateManager
    {
        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
        private readonly IDeviceUpdateOperation deviceUpdateOperation;

        public DeviceUpdateManager(IAvailableDevicePackageCollection availableDevicePackageCollection,
                                   IDeviceUpdateOperation deviceUpdater)
        {
            this.deviceUpdateOperation = deviceUpdater;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
        }

        /// <summary>
        /// The rule table is rebuilt on every call and holds one entry: type "GILOMOKX01" at major
        /// version 1 must move to at least 2.0. Type matching is exact and case-sensitive; no match
        /// yields null.
        /// </summary>
        public static System.Version MustUpdateDeviceToVersion(string type, int existingMajorVersion)
        {
            var updateRules = new List<DeviceUpdateRule<string, int, System.Version>>
                              {
                                  new DeviceUpdateRule<string, int, System.Version>("GILOMOKX01", 1, new System.Version(2, 0))
                              };
            var rule = updateRules.FirstOrDefault(item => item.Type.Equals(type) && item.CurentMajorVersion.Equals(existingMajorVersion));
            return rule?.LeastTargetVersion;
        }

        public IEnumerable<IDeviceUpdateResult> UpdateDevicesToCurrentCompatibleVersions(IProjectModel project, IRepository repository)
        {
            IList<IDeviceUpdateResult> updateResults = new List<IDeviceUpdateResult>();
            // Devices are gathered lazily from the devices collection of each settings entry under
            // the project's settings.
            IEnumerable<IPhysicalDeviceModel> devices = repository.GetChildCollection<ISystemSettingsModel>(project, QualifiedName.ProjectSettings)
                                                                  .SelectMany(systemSettings => repository.GetChildCollection<IPhysicalDeviceModel>(systemSettings, QualifiedName.Devices));
            foreach (IPhysicalDeviceModel device in devices)
            {
                // A thrown MissingDeviceCatalogItemException leaves the loop, so no results are
                // returned even for devices already updated.
                IPackageDeviceModel packageUpdateDeviceReference = this.RequiredUpdateDevicePackage(device);

                if (packageUpdateDeviceReference != null)
                {
                    updateResults.Add(this.deviceUpdateOperation.Update(device, packageUpdateDeviceReference, repository));
                }
            }

            return updateResults;
        }

        /// <summary>
        /// Example: a "GILOMOKX01" device at 1.5 with a catalog package at 2.1 returns that
        /// package, because 2.1 is newer and at least 2.0; a catalog package at 1.9 is newer but
        /// below 2.0, so the method throws.
        /// </summary>
        public IPackageDeviceModel RequiredUpdateDevicePackage(IPhysicalDeviceModel deviceModel)
        {
            var mustUpdateVersion = MustUpdateDeviceToVersion(deviceModel.Type, deviceModel.FirmwareVersion.Major);
            if (mustUpdateVersion != null)
            {
                var latestDevicePackage = this.GetLastDevicePackageVersion(deviceModel.Type);
                if (IsCatalogMoreRecent(latestDevicePackage, deviceModel) &&
                    latestDevicePackage.FirmwareVersion >= mustUpdateVersion)
                {
                    return latestDevicePackage;
                }

                throw new MissingDeviceCatalogItemException(mustUpdateVersion, deviceModel.ProductInformation?.ProductName, deviceModel.Type);
            }

            return null;
        }

        /// <summary>
        /// Only major and minor are compared, so a package differing from the device only in build
        /// or revision counts as not newer; a null package also yields false and leads to the
        /// exception.
        /// </summary>
        private static bool IsCatalogMoreRecent(IPackageDeviceModel latestPackageDeviceModel, IPhysicalDeviceModel deviceModel)
        {
            return latestPackageDeviceModel != null &&
                   (latestPackageDeviceModel.FirmwareVersion.Major > deviceModel.FirmwareVersion.Major ||
                    (latestPackageDeviceModel.FirmwareVersion.Major == deviceModel.FirmwareVersion.Major &&
                     (latestPackageDeviceModel.FirmwareVersion.Minor > deviceModel.FirmwareVersion.Minor)));
        }

        private IPackageDeviceModel GetLastDevicePackageVersion(string deviceTypeCode)
        {
            return this.availableDevicePackageCollection.GetDevicesByTypeCode(deviceTypeCode).GetLatestVersion();
        }
    }
}
