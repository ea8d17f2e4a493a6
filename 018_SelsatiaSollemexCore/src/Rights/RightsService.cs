/*
 * Creates right entities for a project and exposes the rights collection of the currently opened
 * project. CreateRight builds the model through the injected factory with a new id under the
 * project, then stores it in one of two ways. Without a repository argument it opens its own
 * repository and calls CreateAndSave. With one, it only calls Create on it. The Rights property
 * opens a fresh repository on every read and asks it for the child collection of the current
 * project.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Rights;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Rights
{
    public class RightsService : IRightsService
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly Func<IIdObject, IRightModel> createRightModel;

        public RightsService(
                IRepositoryFactory repositoryFactory,
                ICurrentProjectProvider currentProjectProvider,
                Func<IIdObject, IRightModel> createRightModel)
        {
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
            this.createRightModel = createRightModel;
        }

        public IObservableCollection<IRightModel> Rights => this.GetCollection<IRightModel>(QualifiedName.Rights);

        public string CreateRightName(string rightName)
        {
            // Appends a fixed suffix, e.g. "Admin" becomes "AdminFullAccess".
            return rightName + "FullAccess";
        }

        public IRightModel CreateRight(IProjectModel projectModel, string rightName, bool read, bool write, bool configure, IRepository repo = null)
        {
            IRightModel rightModel;
            // With a caller-supplied repository only Create is called, so saving is left to
            // whoever owns that repository.
            if (repo == null)
            {
                using (var repository = this.repositoryFactory.CreateRepository())
                {
                    rightModel = this.CreateRightInternal(projectModel, rightName, read, write, configure);
                    repository.CreateAndSave(rightModel);
                }
                
            }
            else
            {
                rightModel = this.CreateRightInternal(projectModel, rightName, read, write, configure);
                repo.Create(rightModel);
            }

            return rightModel;
        }

        private IRightModel CreateRightInternal(IProjectModel projectModel, string rightName, bool read, bool write, bool configure)
        {
            // The new id is derived from the project's URI string and the Rights qualified name,
            // tying the right to that project.
            var rightModel = this.createRightModel(IdObject.CreateNewId(projectModel.Id.UriString, QualifiedName.Rights));
            rightModel.EntityName = rightName;
            // The logical name is set to the same value as the entity name.
            rightModel.LogicalName = rightModel.EntityName;
            rightModel.Read = read;
            rightModel.Write = write;
            rightModel.Configure = configure;

            return rightModel;
        }

        private IObservableCollection<T> GetCollection<T>(QualifiedName qualifiedName)
        where T : class
        {
            // The repository is disposed when this method returns, after GetChildCollection has
            // produced the collection.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var currentProject = this.currentProjectProvider.GetCurrentOpenedProject();
                return repository.GetChildCollection<T>(currentProject, qualifiedName);
            }
        }
    }
}
