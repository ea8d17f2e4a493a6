using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Project.Operations
{
    /// <summary>
    /// A class which provides access to projectrelated operations.
    /// </summary>
    public class ProjectOperations
        : IProjectOperations
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDataModel dataModel;
        private readonly IComponentVersions componentVersions;
        private readonly IRequiredEntitiesManager requiredEntitiesManager;
        private readonly IModelCreator modelCreator;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectOperations"/> class.
        /// </summary>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="dataModel">The data model.</param>
        /// <param name="componentVersions">Type definition of component versions, which contains OBVOBEX and datamodel version.</param>
        /// <param name="requiredEntitiesManager">The required entities manager.</param>
        /// <param name="modelCreator">The ModelCreator which is used to create new project entities.</param>
        /// <param name="currentProjectProvider">The CurrentProjectProvider.</param>
        /// <param name="eventAggregator">The EventAggregator.</param>
        public ProjectOperations(IRepositoryFactory repositoryFactory, IDataModel dataModel, IComponentVersions componentVersions, IRequiredEntitiesManager requiredEntitiesManager, IModelCreator modelCreator, ICurrentProjectProvider currentProjectProvider, IEventAggregator eventAggregator)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
            this.dataModel = dataModel;
            this.componentVersions = componentVersions;
            this.requiredEntitiesManager = requiredEntitiesManager;
            this.modelCreator = modelCreator;
            this.eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Creates a project.
        /// </summary>
        /// <param name="name">The name of the project.</param>
        /// <returns>The project.</returns>
        public IProjectModel Create(string name)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return this.Create(name, repository);
            }
        }

        /// <summary>
        /// Creates a project.
        /// </summary>
        /// <param name="name">The name of the project.</param>
        /// <param name="repository">The repository which shall be used to create the entity</param>
        /// <returns>The project.</returns>
        public IProjectModel Create(string name, IRepository repository)
        {
            // The open project is closed before a new one is created and becomes current.
            this.currentProjectProvider.CloseProject();
            IIdObject id = this.CreateProject(name, repository);

            // The event is only published when creation returned an id.
            if (null != id)
            {
                this.eventAggregator.GetEvent<AddUserProjectEvent>().Publish(new AddUserProjectEventArgs(id.GetProjectId()));
            }

            // Required entities are added before repository.CreateProject so the project is
            // created with them in place.
            this.requiredEntitiesManager.EnsureRequiredEntitiesExist(repository, id, true);
            repository.CreateProject();

            // Reloaded from the repository so the caller gets the stored state, including required
            // entities.
            return repository.GetById<IProjectModel>(id);
        }

        private IIdObject CreateProject(string name, IRepository repository)
        {
            // The new project sits under an empty relative container id, so it has no parent
            // entity.
            IIdObject containerId = new IdObject(new Uri(string.Empty, UriKind.Relative).OriginalString);
            // Each action sets one default on the new project; the logical name uses the generated
            // id, so it needs an id already assigned.
            return this.modelCreator.Create<IProjectModel>(
                repository,
                containerId,
                default(QualifiedName),
                p => { p.EntityName = name; },
                p => { p.LogicalName = ProjectHelper.GenerateLogicalName(p.Id.Id); },
                p => { p.Version = this.componentVersions.Obvobex; },
                p => { p.DataModelVersion = this.componentVersions.DataModel; },
                p => { p.RestDataModel = this.dataModel.CurrentDataModelXml; },
                p => { p.CurrentProjectBackground = this.GetDefaultColor(); },
                p => { p.LastChanged = DateTime.Now; },
                p => { p.NtpActive = true; },
                p => { p.NtpServerAddress = "0.europe.pool.ntp.org"; },
                p =>
                {
                    // Records the creation with the current application and data model versions,
                    // timestamped in UTC, while LastChanged uses local time.
                    p.VersionHistory.AddHistoryEntry(ProjectVersionHistoryPointActionEnum.CREATE,
                        this.componentVersions.Obvobex.ToString(), null, null, this.componentVersions.DataModel.ToString(),
                        null, null, DateTime.UtcNow);
                }).Id;
        }

        private string[] GetDefaultColor()
        {
            // Four colour components held as text.
            return new[]
            {
                "255",
                "169",
                "167",
                "147"
            };
        }
    }
}
