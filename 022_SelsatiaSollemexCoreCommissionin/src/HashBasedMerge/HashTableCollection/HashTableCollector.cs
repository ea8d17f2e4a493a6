/*
 * Builds the three hash tables a hash-based merge compares: one from the project entries read from
 * the device, one from the entries generated by the service, and one from the last commissioning
 * snapshot held by the persistence service. Get packs them, with their sorting snapshots, both
 * zips and the device, into a HashTableCollectorResult. The device and service tables are computed
 * synchronously inside GetHashTable, so both are finished before GetPersisted is started, and only
 * the snapshot path can run asynchronously.
 */
using log4net;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashTableCollection
{
    internal class HashTableCollector : IHashTableCollector
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(HashTableCollector));

        private readonly ICommissioningHashService hashService;
        private readonly ISnapshotPersistenceService persistenceService;

        public HashTableCollector(ICommissioningHashService hashService, ISnapshotPersistenceService persistenceService)
        {
            this.hashService = hashService;
            this.persistenceService = persistenceService;
        }

        public async Task<IHashTableCollectorResult> Get(IPhysicalDeviceModel device, IRepository repository, IProjectZipCollectorResult projectZipCollectionResult)
        {
            using (_ = new Stopwatch("HASHING: IHashTableCollector: Create and collect all three hashes"))
            {
                var fromDevice = GetHashTable(projectZipCollectionResult.FromDevice, "FromDevice");
                var fromService = GetHashTable(projectZipCollectionResult.FromService, "FromService");
                var persistedTask = GetPersisted(device, repository);

                // If any of the three tasks faults, WhenAll rethrows and no result is built; the
                // awaits below only unwrap tasks that have already finished.
                await Task.WhenAll(fromDevice, fromService, persistedTask).ConfigureAwait(false);

                var fromDeviceResult = await fromDevice.ConfigureAwait(false);
                var fromServiceResult = await fromService.ConfigureAwait(false);
                var persisted = await persistedTask.ConfigureAwait(false);

                // A null persisted result leaves the last-commissioning hash and sorting snapshot
                // null, which HashTableCollectorResult reports as FirstTimeCommissioning; the
                // device and service results are dereferenced directly, so CreateHashTable must
                // return non-null results for both.
                var result = new HashTableCollectorResult()
                {
                    GetLastCommissioningHash = persisted?.HashSet,
                    GetRunningDeviceProjectHash = fromDeviceResult.HashSet,
                    GetCurrentObvobexProjectHash = fromServiceResult.HashSet,
                    GetRunningDeviceSortingSnapshot = fromDeviceResult.SortedChildren,
                    GetLastCommissioningSortingSnapshot = persisted?.SortedChildren,
                    RunningDeviceProjectZip = projectZipCollectionResult.FromDevice,
                    CurrentObvobexProjectZip = projectZipCollectionResult.FromService,
                    PhysicalDevice = device,
                };

                return result;
            }
        }

        private Task<IHashTableCreationResult> GetHashTable(IEntries projectZip, string source)
        {
            using (_ = new Stopwatch("HASHING: IHashTableCollector: GetHashTable"))
            {
                Log.Debug($"HASHING: {nameof(GetHashTable)} {System.DateTime.Now} from {source}");

                // Task.FromResult wraps an already computed result, so the hashing and the timed
                // scope both finish here, before the caller reaches WhenAll.
                return Task.FromResult(hashService.CreateHashTable(projectZip));
            }
        }

        private async Task<IHashTableCreationResult> GetPersisted(IPhysicalDeviceModel device, IRepository repository)
        {
            using (_ = new Stopwatch("HASHING: IHashTableCollector: GetCommissioningSnapshot from configuration service"))
            {
                // The snapshot is read here by DeviceId, separately from the LastCommissioning
                // entries the zip collector may already hold; this read is a synchronous call that
                // runs before the awaited hashing.
                var persisted = persistenceService.GetLastCommissioningProjectZip(device.DeviceId, repository);

                return await hashService.CreateHashTable(persisted);
            }
        }
    }
}
