/*
 * Contract for storing, reading, replacing and deleting commissioning snapshots per device id,
 * with an optional project model id narrowing which snapshot is meant; reads and updates go
 * through a caller-supplied IRepository.
 */
using System.IO;
using System.Threading.Tasks;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface ISnapshotPersistenceService
    {
        #region public methods
        #region delete
        void DeleteSnapshot(string deviceId, IIdObject projectModelId = null);
        #endregion
        
        #region get
        Stream GetLastCommissioningProjectZip(string deviceId, IRepository repository, IIdObject projectModelId = null);
        ICommissioningSnapshotModel GetSnapshot(string deviceId, IRepository repository);
        ICommissioningSnapshotModel GetSnapshot(string deviceId, IRepository repository, IIdObject projectModelId);
        #endregion
        
        #region update
        /// <summary>
        /// The only asynchronous member here; it takes a project stream, named here for the OBVOBEX
        /// project, rather than a model.
        /// </summary>
        Task UpdateSnapshots(Stream obvobexProjectStream, string deviceId, IRepository repository, IIdObject projectModelId = null);
        /// <summary>
        /// The two overloads differ only in whether a project model service object is also passed.
        /// </summary>
        void UpdateSnapshotModel(string deviceId, string uploadGuid, string snapshotGuid, IRepository repository);
        void UpdateSnapshotModel(string deviceId, string uploadGuid, string snapshotGuid, IRepository repository, IServiceObject projectModel);
        #endregion
        #endregion
    }
}
