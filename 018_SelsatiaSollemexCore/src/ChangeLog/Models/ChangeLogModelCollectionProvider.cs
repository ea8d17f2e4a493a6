/*
 * Supplies the change-log entries of the currently opened project as an observable collection.
 * When a project is open, a repository is created and asked for the project's children over the
 * HasChanges association. When no project is open, callers get a new empty collection instead.
 */
using log4net;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;

namespace Selsatia.Sollemex.Core.ChangeLog.Models
{
    public class ChangeLogModelCollectionProvider : IChangeLogModelCollectionProvider
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IRepositoryFactory repositoryFactory;

        public ChangeLogModelCollectionProvider(ICurrentProjectProvider currentProjectProvider, IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
        }

        public IObservableCollection<IChangeLogItemModel> GetChangeLogCollection()
        {
            if (currentProjectProvider.IsProjectOpen())
            {
                var currentProject = currentProjectProvider.GetCurrentOpenedProject();
                return GetChangeLog(currentProject);
            }
            // A fresh empty collection is created on each call rather than a shared instance.
            return new SelsatiaObservableCollection<IChangeLogItemModel>();
        }

        private IObservableCollection<IChangeLogItemModel> GetChangeLog(IProjectModel projectModel)
        {
            // Each call creates and disposes its own repository, and the collection is returned
            // after disposal.
            using (var repository = repositoryFactory.CreateRepository())
            {
                return repository.GetChildCollection<IChangeLogItemModel>(projectModel, QualifiedNames.Associations.HasChanges);
            }
        }
    }
}
