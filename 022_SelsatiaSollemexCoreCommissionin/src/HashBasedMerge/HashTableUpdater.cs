/*
 * Copies a project stream into memory when the updater is built. Later, it hands that copy to the
 * snapshot persistence service, together with a repository and a device id, so the snapshots are
 * updated. Dispose releases the copy, so Execute must be called before Dispose.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal class HashTableUpdater : IHashTableUpdater
    {
        private readonly ISnapshotPersistenceService snapshotPersistenceService;
        private readonly MemoryStream memoryStream = new MemoryStream();

        public HashTableUpdater(Stream projectStream, Func<Stream, IStream> createStreamWrapper, ISnapshotPersistenceService snapshotPersistenceService)
        {
            this.snapshotPersistenceService = snapshotPersistenceService;
            // Without a stream wrapper factory nothing is copied, and the memory stream stays
            // empty.
            if (createStreamWrapper != null) createStreamWrapper(projectStream).CopyTo(memoryStream);
        }

        public async Task Execute(IRepositoryWithNewItems repository, string deviceId, IIdObject projectModelId = null)
        {
            // The same memory stream is passed on every call, and its position is not reset here.
            await snapshotPersistenceService.UpdateSnapshots(memoryStream, deviceId, repository, projectModelId);
        }

        #region IDisposable Support

        public void Dispose()
        {
            memoryStream?.Dispose();
        }

        #endregion
    }
}
