/*
 * Installs a device package as the project's package for its device main type and removes the
 * other packages of that main type. A main type is found by passing the type part of a package id,
 * taken by DevicePackageIdBuilder.GetType, to the injected device type factory. CanExecute allows
 * the operation only while no physical device of that main type exists. Execute reads the current
 * project and collects the packages to replace. It then adds the new package and deletes the old
 * ones through the package service, using the same repository for both.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
    public class DeviceAddOrUpdateDefaultPackageOperation : IDeviceAddOrUpdateDefaultPackageOperation
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IProjectDevicePackageCollection projectDevicePackageCollection;
        private readonly IProjectDevicePackageService projectDevicePackageService;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        /// <summary>
        /// Factory that turns the type part of a package id into a device type whose MainType is
        /// compared throughout.
        /// </summary>
        private readonly Func<string, IDeviceType> createDeviceType;

        public DeviceAddOrUpdateDefaultPackageOperation(ICurrentProjectProvider currentProjectProvider, IProjectDevicePackageCollection projectDevicePackageCollection,
            IProjectDevicePackageService projectDevicePackageService, IDevicesCollectionProvider devicesCollectionProvider, Func<string, IDeviceType> createDeviceType)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.projectDevicePackageCollection = projectDevicePackageCollection;
            this.projectDevicePackageService = projectDevicePackageService;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.createDeviceType = createDeviceType;
        }

        public bool CanExecute(IPackageDeviceModel devicePackage)
        {
            var mainType = this.createDeviceType(DevicePackageIdBuilder.GetType(devicePackage.PackageId)).MainType;

            // The predicate rebuilds the main type from each device's package id, so the factory
            // runs once per device checked. The result is true only when the device sequence is
            // empty.
            return !this.devicesCollectionProvider.GetPhysicalDevicesBy(device => mainType.Equals(GetMainTypeFromPackageId(device.PackageId))).Any();
        }

        public void Execute(IPackageDeviceModel devicePackage, IRepository repository)
        {
            var project = this.currentProjectProvider.GetCurrentOpenedProject();
            var mainType = this.createDeviceType.Invoke(DevicePackageIdBuilder.GetType(devicePackage.PackageId)).MainType;
            // ToArray fixes the list before AddPackage and the deletes run, which may change the
            // collection. Excluding the new package's own id keeps a package that is already
            // present from being deleted after it is added again.
            var allOldPackagesWithSameMainType = this.projectDevicePackageCollection
                .Where(
                    package => mainType.Equals(GetMainTypeFromPackageId(package.PackageId))
                               && !package.PackageId.Equals(devicePackage.PackageId)
                )
                .ToArray();

            this.projectDevicePackageService.AddPackage(project, devicePackage, repository);
            // Deletes run only after the add, so each old package of the same main type is removed
            // once the replacement is in place.
            foreach (var oldPackage in allOldPackagesWithSameMainType)
            {
                this.projectDevicePackageService.DeletePackage(project, oldPackage, repository);
            }
        }

        private string GetMainTypeFromPackageId(string packageId)
        {
            return this.createDeviceType(DevicePackageIdBuilder.GetType(packageId)).MainType;
        }
    }
}
