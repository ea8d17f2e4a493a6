/*
 * Stores and reads per-device commissioning snapshots. Each snapshot is a record under
 * CommissioningSnapshots matched by DeviceId, holding upload and snapshot guids and an
 * inconclusive flag, with a child file record holding the zipped project bytes. Methods that take
 * an optional project fall back to the current project id. The methods that write through a
 * caller's repository call no SaveChanges themselves. DeleteSnapshot instead opens, deletes and
 * saves in its own repository.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Types;
using JetBrains.Annotations;

namespace Selsatia.Sollemex.Core.Commissioning;

[UsedImplicitly]
public class SnapshotPersistenceService : ISnapshotPersistenceService
{
    private readonly IModelCreator modelCreator;

    private readonly ICurrentProjectProvider currentProjectProvider;

    private readonly IRepositoryFactory decoupledRepositoryFactory;

    public SnapshotPersistenceService(IModelCreator modelCreator, ICurrentProjectProvider currentProjectProvider, IRepositoryFactory decoupledRepositoryFactory)
    {
        this.modelCreator = modelCreator;
        this.currentProjectProvider = currentProjectProvider;
        this.decoupledRepositoryFactory = decoupledRepositoryFactory;
    }

    public async Task UpdateSnapshots(System.IO.Stream obvobexProjectStream, string deviceId, IRepository repository, IIdObject projectModelId = null)
    {
        // The method works on a clone of the input stream, disposed in the finally block even if a
        // model update throws.
        var binarayObvobexProjectZip = await obvobexProjectStream.CloneStreamAsync()
            .ConfigureAwait(false);

        try
        {
            // Finds this device's snapshot record under the project, or creates one with DeviceId
            // set.
            var hashTableModel = modelCreator.UpdateOrCreate<ICommissioningSnapshotModel>(
                repository,
                projectModelId ?? currentProjectProvider.GetCurrentProjectId(),
                QualifiedName.CommissioningSnapshots,
                model => model.DeviceId == deviceId,
                model => model.DeviceId = deviceId);

            // ToArray copies only the written data, not the unused part of the underlying buffer.
            var obvobexFileBuffer = binarayObvobexProjectZip.ToArray();
            // The file record sits under the snapshot record with no filter, and its Data is
            // overwritten with the new bytes.
            modelCreator.UpdateOrCreate<IFileModel>(repository, hashTableModel.Id, QualifiedName.Files, null, file => file.Data = obvobexFileBuffer);
        }
        finally
        {
            binarayObvobexProjectZip?.Dispose();
        }
    }
    
    public void UpdateSnapshotModel(string deviceId, string uploadGuid, string snapshotGuid, IRepository repository)
    {
        // Passes the opened project object rather than an id.
        UpdateSnapshotModel(deviceId, uploadGuid, snapshotGuid, repository, currentProjectProvider.GetCurrentOpenedProject());
    }

    public void UpdateSnapshotModel(string deviceId, string uploadGuid, string snapshotGuid, IRepository repository, IServiceObject projectModel)
    {
        // The ?. handles a null children result, which then leads to creating a new record.
        var hashTableModel = repository.GetChildren<ICommissioningSnapshotModel>(projectModel, QualifiedName.CommissioningSnapshots)
            ?.FirstOrDefault(model => model.DeviceId == deviceId);

        if (hashTableModel == null)
        {
            // A new record goes under the given projectModel, falling back to the current project
            // id when none was passed.
            hashTableModel = modelCreator
                .Create<ICommissioningSnapshotModel>(
                    repository,
                    projectModel?.Id ?? currentProjectProvider?.GetCurrentProjectId(),
                    QualifiedName.CommissioningSnapshots);

            hashTableModel.DeviceId = deviceId;
        }

        hashTableModel.CommissioningUploadGuid      = uploadGuid;
        hashTableModel.CommissioningSnapshotGuid    = snapshotGuid;
        // A newly recorded upload clears any earlier inconclusive marking.
        hashTableModel.LastCommissioningInconclusive = false;
        repository.Update(hashTableModel);
    }

    public Stream GetLastCommissioningProjectZip(string deviceId, IRepository repository, IIdObject projectModelId = null)
    {
        // Times the lookup without info-level logging.
        using (new Stopwatch("HASHING: SnapshotPersistenceService: GetLastCommissioningProjectZip from configuration service", logInfo: false))
        {
            var hashTableModel = GetSnapshot(deviceId, repository, projectModelId ?? currentProjectProvider.GetCurrentProjectId());
            // Returns null when there is no snapshot record or when the record has no file.
            if (hashTableModel != null)
            {
                var existingFile = modelCreator.GetExisting<IFileModel>(repository, hashTableModel.Id, QualifiedName.Files);
                if (existingFile != null)
                {
                    return repository.GetFileStream(existingFile.Id.UriString);
                }
            }

            return null;
        }
    }

    public void DeleteSnapshot(string deviceId, IIdObject projectModelId = null)
    {
        // A separate repository, so the deletion is saved independently of any repository a caller
        // holds.
        using var repository = this.decoupledRepositoryFactory.CreateRepository();
        var hashTableModel = modelCreator.GetExisting<ICommissioningSnapshotModel>(
            repository,
            projectModelId ?? currentProjectProvider.GetCurrentProjectId(),
            QualifiedName.CommissioningSnapshots,
            model => model.DeviceId == deviceId);

        if (hashTableModel != null)
        {
            repository.Delete(hashTableModel);
            repository.SaveChanges();
        }
    }

    public ICommissioningSnapshotModel GetSnapshot(string deviceId, IRepository repository)
    {
        return this.GetSnapshot(deviceId, repository, currentProjectProvider.GetCurrentProjectId());
    }

    public ICommissioningSnapshotModel GetSnapshot(string deviceId, IRepository repository, IIdObject projectModelId)
    {
        // Without a project id there is nothing to search, so null is returned.
        if (projectModelId == null)
        {
            return null;
        }

        return modelCreator.GetExisting<ICommissioningSnapshotModel>(
            repository,
            projectModelId,
            QualifiedName.CommissioningSnapshots,
            model => model.DeviceId == deviceId);
    }
}
