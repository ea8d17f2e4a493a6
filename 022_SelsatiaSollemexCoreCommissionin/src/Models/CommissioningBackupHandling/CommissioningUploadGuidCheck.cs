/*
 * Tells whether a device project is a backup. It compares the upload guid read from the device
 * project with the one stored in the local snapshot for that device. On a mismatch, or on an
 * explicit SetBackup, it blocks merging on the stream provider held by the commissioning context.
 * Later Get calls on that provider then return null.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.Models.Backup;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.Models.CommissioningBackupHandling
{
    internal class CommissioningUploadGuidCheck : ICommissioningUploadGuidCheck
    {
        private readonly ICommissioningContext commissioningContext;
        private readonly ICommissioningUploadGuidProvider lastGuidProvider;
        private readonly ISnapshotPersistenceService snapshotService;

        public CommissioningUploadGuidCheck(ICommissioningContext commissioningContext, ICommissioningUploadGuidProvider lastGuidProvider,
            ISnapshotPersistenceService snapshotService)
        {
            this.commissioningContext = commissioningContext;
            this.lastGuidProvider = lastGuidProvider;
            this.snapshotService = snapshotService;
        }

        public async Task<bool> IsBackup(IPhysicalDeviceModel physicalDeviceModel, IRepository repository)
        {
            // Taken from the context so the same provider instance is shared with the rest of the
            // run and the merge block applies there too.
            var deviceStreamProvider = this.commissioningContext.Resolve<IDeviceStreamProvider>();
            var lastGuid =
                this.lastGuidProvider.GetCommissioningUploadGuid(physicalDeviceModel,
                    await deviceStreamProvider.Get(repository).ConfigureAwait(false));
            var snapshotGuid = this.snapshotService.GetSnapshot(physicalDeviceModel?.DeviceId, repository)?.CommissioningUploadGuid;
            // A backup only when the device gives a non-empty guid that differs from the
            // snapshot's: device guid A with no snapshot guid gives true; no device guid gives
            // false; equal guids give false.
            var result = !string.IsNullOrEmpty(lastGuid) && lastGuid != snapshotGuid;
            if (result)
            {
                deviceStreamProvider.ProhibitMerge();
            }

            return result;
        }

        public void SetBackup()
        {
            var deviceStreamProvider = this.commissioningContext.Resolve<IDeviceStreamProvider>();
            deviceStreamProvider.ProhibitMerge();
        }
    }
}
