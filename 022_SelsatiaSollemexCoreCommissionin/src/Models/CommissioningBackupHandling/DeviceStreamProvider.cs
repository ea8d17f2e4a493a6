/*
 * Fetches the active project zip from a device once and caches it for later Get calls. Set must
 * come before Get: it records the device and prepares a deferred connection from the pool.
 * ProhibitMerge makes Get return null until Reset. Reset also drops the cached stream, which Set
 * alone does not do. The device is asked with the local snapshot guid only when it supports the
 * CommissioningSnapshot feature.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;


namespace Selsatia.Sollemex.Core.Commissioning.Models.CommissioningBackupHandling
{
    internal class DeviceStreamProvider : IDeviceStreamProvider
    {
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IFeatureService featureService;
        private readonly ISnapshotPersistenceService snapshotPersistenceService;
        /// <summary>
        /// The connection is taken from the pool on the first Get after Set, not when Set is
        /// called.
        /// </summary>
        private Lazy<IStatefulDeviceConnection> deviceConnection;
        private MemoryStream deviceProjectStream;
        private bool prohibitMerge;
        private IPhysicalDeviceModel deviceModel;

        public DeviceStreamProvider(IStatefulConnectionPool connectionPool, IFeatureService featureService, ISnapshotPersistenceService snapshotPersistenceService)
        {
            this.connectionPool = connectionPool;
            this.featureService = featureService;
            this.snapshotPersistenceService = snapshotPersistenceService;
        }

        public async Task<MemoryStream> Get(IRepository repository)
        {
            // While merging is blocked no device access takes place and callers get null.
            if (this.prohibitMerge)
            {
                return null;
            }

            // Only a non-null stream is cached, so a device that returned no project is asked
            // again on the next Get.
            if (this.deviceProjectStream == null)
            {
                var stream = (await this.deviceConnection.Value
                    .GetActiveProject(CancellationToken.None,
                        true, await GetSnapshotGuid(deviceModel, repository))
                    .ConfigureAwait(false)).Result?.ProjectZipStream;

                if (stream != null)
                {
                    this.deviceProjectStream = stream.CloneStream();
                }
            }

            return this.deviceProjectStream;
        }

        public void Set(IPhysicalDeviceModel device)
        {
            this.deviceModel = device;
            // A null device leads to GetConnection being asked for a null device id.
            this.deviceConnection =
                new Lazy<IStatefulDeviceConnection>(() => this.connectionPool.GetConnection(device?.DeviceId));
        }

        public void ProhibitMerge()
        {
            this.prohibitMerge = true;
        }

        public void Reset()
        {
            this.deviceProjectStream = null;
            this.prohibitMerge = false;
        }

        private async Task<string> GetSnapshotGuid(IPhysicalDeviceModel device, IRepository repository)
        {
            if (await this.featureService.IsFeatureAvailable(device, FeatureEnum.CommissioningSnapshot).ConfigureAwait(false))
            {
                var snapshotModel = this.snapshotPersistenceService?.GetSnapshot(device.DeviceId, repository);
                if (snapshotModel != null)
                {
                    return snapshotModel.CommissioningSnapshotGuid;
                }
            }

            // Null when the feature is unavailable or there is no stored snapshot, so the device
            // request carries no guid.
            return null;
        }
    }
}
