/*
 * Decides whether a physical device may offer backups and keeps that answer in the bindable
 * BackupAvailable property. The constructor starts an asynchronous check whose result is copied
 * into the property. If the device has the Backup feature, the check also registers observers on
 * its sub-devices' IsVisuMaster flags and on the shared physical-device collection, so each change
 * recomputes the value. Backup is allowed when this device holds a visu master, or when no other
 * device does.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.Interfaces.Services;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning.Services
{
    internal class DeviceBackupAvailabilityService : NotifyBindableBase, IDeviceBackupAvailabilityService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceBackupAvailabilityService));
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        /// <summary>
        /// Every physical device from the provider, read once in the constructor; the visu-master
        /// comparison and the collection-change observer both use this same collection.
        /// </summary>
        private readonly IObservableCollection<IPhysicalDeviceModel> physicalDevices;

        public DeviceBackupAvailabilityService(
            IFeatureService featureService,
            IDevicesCollectionProvider devicesCollectionProvider,
            IPhysicalDeviceModel physicalDevice)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            physicalDevices = devicesCollectionProvider?.GetAllPhysicalDevices();

            AsyncProperty.Load(GetBackupAvailable(featureService, physicalDevice),
                false,
                backupAvailable => { BackupAvailable = backupAvailable; });
        }

        public bool BackupAvailable
        {
            get => Get<bool>();
            private set => Set(value);
        }

        private async Task<bool> GetBackupAvailable(IFeatureService featureService,
            IPhysicalDeviceModel device)
        {
            var hasFeature = await featureService.IsFeatureAvailable(device, FeatureEnum.Backup)
                .ConfigureAwait(false);
            // Without the feature no observers are registered, so the property is never recomputed
            // and stays false.
            if (hasFeature)
            {
                foreach (var subDevice in devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(device))
                    PropertyObserverFactory.CreateStatic(subDevice,
                        () => subDevice.IsVisuMaster,
                        _ => { UpdateBackupAvailableProperty(device); })
                        .Register(this);

                new CollectionObserverFactory()
                    .Observe(physicalDevices).OnChangeDo(_ =>
                    {
                        UpdateBackupAvailableProperty(device);
                    })
                    .Register(this);

                return RetrieveBackupAvailability(device);
            }

            return false;
        }

        private void UpdateBackupAvailableProperty(IPhysicalDeviceModel device)
        {
            BackupAvailable = RetrieveBackupAvailability(device);
        }

        private bool RetrieveBackupAvailability(IPhysicalDeviceModel device)
        {
            // Example: device A has no visu master and device B has one, so A gets false and B
            // gets true; if no device has one, every device gets true.
            return VerifyIsVisuMaster(device) || !VerifyAnyOtherVisuMaster(device);
        }

        private bool VerifyAnyOtherVisuMaster(IPhysicalDeviceModel me)
        {
            foreach (var otherDevice in physicalDevices)
                if (me.Id.Id != otherDevice.Id.Id && VerifyIsVisuMaster(otherDevice))
                    return true;
            return false;
        }

        private bool VerifyIsVisuMaster(IPhysicalDeviceModel deviceModel)
        {
            var subDevices = devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(deviceModel);
            // A device whose sub-device list is null counts as having no visu master.
            return subDevices != null && subDevices.Any(subDevice => subDevice.IsVisuMaster);
        }
    }
}
