/*
 * Makes sure a project has every entity it requires. It runs each registered required-entities
 * manager against one shared repository, then saves once.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.Project;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;

namespace Selsatia.Sollemex.Core.Project.Operations
{
    public class ProjectEntityUpdater : IProjectEntityUpdater
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IEnumerable<IRequiredEntitiesManager> requiredEntitiesManagers;
        private readonly IRequiredEntitiesCreationBuffer creationBuffer;
        private readonly IDeviceUpdateManager deviceUpdateManager;

        public ProjectEntityUpdater(IRepositoryFactory repositoryFactory, IEnumerable<IRequiredEntitiesManager> requiredEntitiesManagers, IRequiredEntitiesCreationBuffer creationBuffer, IDeviceUpdateManager deviceUpdateManager)
        {
            this.deviceUpdateManager = deviceUpdateManager;
            this.repositoryFactory = repositoryFactory;
            this.requiredEntitiesManagers = requiredEntitiesManagers;
            this.creationBuffer = creationBuffer;
        }

        public void Update(IdObject projectId)
        {
            // One repository serves all managers, so their additions are stored by a single
            // SaveChanges. The using block disposes the repository even when a manager throws. In
            // that case SaveChanges is never reached.
            using (var repository = repositoryFactory.CreateRepository())
            {
                AddAllRequiredEntities(repository, projectId);
                repository.SaveChanges();
            }
        }

        private void AddAllRequiredEntities(IRepository repository, IdObject projectId)
        {
            // The shared creation buffer lets a manager reuse an object that another manager
            // already created under the same key. The same injected buffer is used on every call
            // to Update. Every manager receives false as the last argument.
            requiredEntitiesManagers.Foreach(m => m.EnsureRequiredEntitiesExist(repository, projectId, creationBuffer, false));
        }
    }
}
