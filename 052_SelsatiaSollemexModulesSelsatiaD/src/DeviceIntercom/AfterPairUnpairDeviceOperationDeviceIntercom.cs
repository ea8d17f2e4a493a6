/*
 * After a device is paired, unpaired or deleted, this code pushes the intercom password again to
 * the list of paired devices, but only if that device's package supports the intercom feature.
 * CanExecute looks up the device's package and asks the feature service about it. Execute turns
 * trusted intercom off and then sends the password to the device list. The nested subclasses
 * decide which devices are in that list: pairing adds the device, and unpairing or deleting
 * removes it, matching devices by Id. TryExecute runs CanExecute first and calls Execute only when
 * it returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.DeviceIntercom;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceIntercom
{
    /// <summary>
    /// The constructor is protected, so the class is built only through its nested subclasses.
    /// </summary>
    public class AfterPairUnpairDeviceOperationDeviceIntercom
    {
        private readonly IDeviceIntercomService deviceIntercomService;
        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
        private readonly IFeatureService featureService;

        protected AfterPairUnpairDeviceOperationDeviceIntercom(IDeviceIntercomService deviceIntercomService, IAvailableDevicePackageCollection availableDevicePackageCollection, IFeatureService featureService, IDevicesCollectionProvider deviceProvider)
        {
            this.deviceIntercomService = deviceIntercomService;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
            this.featureService = featureService;
            DeviceProvider = deviceProvider;
        }

        protected IDevicesCollectionProvider DeviceProvider { get; }

        /// <inheritdoc />
        public async Task<bool> CanExecute(IPhysicalDeviceModel deviceModel)
        {
            // The indexer returns null when no package is available for this PackageId; the &&
            // below then returns false without calling the feature service.
            var package = availableDevicePackageCollection[deviceModel.PackageId];
            return package != null && await featureService.IsFeatureAvailable(package, FeatureEnum.DeviceIntercomIsSupported).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task Execute(IPhysicalDeviceModel deviceModel)
        {
            // Trusted intercom is switched off before the new password goes out, in this order.
            deviceIntercomService.SetTrustedIntercom(false);
            // The device array comes from the virtual GetDevicesInProject, so each subclass
            // decides which devices get the password.
            await deviceIntercomService.SetPassword(GetDevicesInProject(deviceModel)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task TryExecute(IPhysicalDeviceModel deviceModel)
        {
            if (await CanExecute(deviceModel).ConfigureAwait(false))
            {
                await Execute(deviceModel).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns every device the provider reports as paired, or null when there is no provider.
        /// </summary>
        protected virtual IPhysicalDeviceModel[] GetDevicesInProject(IPhysicalDeviceModel deviceModel)
        {
            return DeviceProvider?.GetAllPairedDevices().ToArray();
        }

        public class AfterPairDeviceOperationDeviceIntercom : AfterPairUnpairDeviceOperationDeviceIntercom, IAfterPairDeviceOperation
        {
            public AfterPairDeviceOperationDeviceIntercom(IDeviceIntercomService deviceIntercomService, IAvailableDevicePackageCollection availableDevicePackageCollection, IFeatureService featureService, IDevicesCollectionProvider deviceProvider) : base(deviceIntercomService, availableDevicePackageCollection, featureService, deviceProvider)
            {
            }

            protected override IPhysicalDeviceModel[] GetDevicesInProject(IPhysicalDeviceModel deviceModel)
            {
                // Union adds the device only if no entry has the same Id: paired Ids A,B plus
                // device C give A,B,C, while plus device A give A,B.
                return base.GetDevicesInProject(deviceModel).Union(new[] { deviceModel }, new CompareById()).ToArray();
            }
        }

        public class AfterUnpairDeviceOperationDeviceIntercom : AfterPairUnpairDeviceOperationDeviceIntercom, IAfterUnpairDeviceOperation, IAfterDeleteDeviceOperation
        {
            public AfterUnpairDeviceOperationDeviceIntercom(IDeviceIntercomService deviceIntercomService, IAvailableDevicePackageCollection availableDevicePackageCollection, IFeatureService featureService, IDevicesCollectionProvider deviceProvider) : base(deviceIntercomService, availableDevicePackageCollection, featureService, deviceProvider)
            {
            }

            protected override IPhysicalDeviceModel[] GetDevicesInProject(IPhysicalDeviceModel deviceModel)
            {
                // Except drops every entry whose Id matches the device and also removes duplicates
                // from the result.
                return base.GetDevicesInProject(deviceModel).Except(new[] { deviceModel }, new CompareById()).ToArray();
            }
        }

        /// <summary>
        /// Devices are equal only when both Ids are non-null and equal, so two devices with null
        /// Ids never match.
        /// </summary>
        private class CompareById : IEqualityComparer<IPhysicalDeviceModel>
        {
            public bool Equals(IPhysicalDeviceModel x, IPhysicalDeviceModel y)
            {
                if(x?.Id != null && y?.Id !=null)
                {
                    return x.Id.Equals(y.Id);
                }

                return false;
            }

            public int GetHashCode(IPhysicalDeviceModel obj)
            {
                return obj.Id.GetHashCode();
            }
        }
    }
}
