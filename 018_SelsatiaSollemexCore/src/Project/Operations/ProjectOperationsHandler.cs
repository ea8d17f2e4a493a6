/*
 * Creates new projects in a repository. The short Create overload opens a repository for the call
 * and passes on to the longer overload. That overload closes the current project and builds the
 * project model with default settings through the model creator. It then announces the project
 * with an AddUserProjectEvent, makes sure the required entities exist, and asks the repository to
 * create the project before reading the model back.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Project.Operations
{
    internal class ProjectOperationsHandler : IInternalProjectOperationsHandler
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDataModel dataModel;
        private readonly IComponentVersions componentVersions;
        private readonly IRequiredEntitiesManager requiredEntitiesManager;
        private readonly IModelCreator modelCreator;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IEventAggregator eventAggregator;
        private readonly IProjectPasswordService projectPasswordService;

        public ProjectOperationsHandler(
            IRepositoryFactory repositoryFactory,
            IDataModel dataModel,
            IComponentVersions componentVersions,
            IRequiredEntitiesManager requiredEntitiesManager,
            IModelCreator modelCreator,
            ICurrentProjectProvider currentProjectProvider,
            IEventAggregator eventAggregator,
            IProjectPasswordService projectPasswordService)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
            this.dataModel = dataModel;
            this.componentVersions = componentVersions;
            this.requiredEntitiesManager = requiredEntitiesManager;
            this.modelCreator = modelCreator;
            this.eventAggregator = eventAggregator;
            this.projectPasswordService = projectPasswordService;
        }

        public IProjectModel Create(string name, bool isSyriTroProject = false, string projectId = null, string password = null)
        {
            // The repository is disposed when this overload returns, after the project has been
            // written and read back.
            using (IRepository repository = repositoryFactory?.CreateRepository())
            {
                // The arguments are reordered for the other overload: description is null, and
                // password and projectId follow in that overload's order.
                return this.Create(name, repository, null, isSyriTroProject, password, projectId);
            }
        }

        public IProjectModel Create(string name, IRepository repository, string description = null, bool isSyriTroProject = false, string password = null, string projectId = null)
        {
            // Runs before any creation step, so if creation fails the previously open project
            // stays closed.
            currentProjectProvider?.CloseProject();

            IIdObject projectId2 = CreateProject(name, repository, projectId, description, isSyriTroProject, password);

            // add userproject to Userprojects
            if (projectId2 != null)
            {
                // The event is published before the required entities are added and before
                // repository.CreateProject runs.
                eventAggregator
                    .GetEvent<AddUserProjectEvent>()
                    .Publish(new AddUserProjectEventArgs(projectId2.GetProjectId()));
            }

            requiredEntitiesManager?.EnsureRequiredEntitiesExist(repository, projectId2, true);

            repository?.CreateProject();
            // Returns the model looked up by its new id, or null when there is no repository.
            return repository?.GetById<IProjectModel>(projectId2);
        }

        private IIdObject CreateProject(string name, IRepository repository, string projectId, string description = null, bool isSyriTroProject = false, string password = null)
        {
            IIdObject idObject = new IdObject(new Uri(string.Empty, UriKind.Relative).OriginalString, null);
            // Each lambda sets one property of the new model; the logical name comes from the
            // model's id, which may be null there. New projects start with NTP on, the project
            // password used as the device password, and recommended updates always on; LastChanged
            // uses local time while the history entry uses UTC.
            IProjectModel projectModel = modelCreator.CreateWithGuid<IProjectModel>(repository, idObject, Universal.Types.QualifiedName.Projects,
                projectId,
                project => project.EntityName = name,
                project => project.LogicalName = ProjectHelper.GenerateLogicalName(project.Id?.Id),
                project => project.Version = componentVersions.Obvobex,
                project => project.DataModelVersion = componentVersions.DataModel,
                project => project.RestDataModel =  dataModel.CurrentDataModelXml,
                project => project.CurrentProjectBackground = GetDefaultColor(),
                project => project.LastChanged = DateTime.Now,
                project => project.NtpActive = true,
                project => project.UseProjectPasswordAsDevicePassword = true,
                project => project.NtpServerAddress = "0.europe.pool.ntp.org",
                project => project.SyriTro = isSyriTroProject,
                project => project.RecommendedUpdatesAlways = true,
                project => project.VersionHistory?.AddHistoryEntry(
                    ProjectVersionHistoryPointActionEnum.Created,
                    componentVersions.Obvobex?.ToString(),
                    null,
                    null,
                    componentVersions.DataModel?.ToString(),
                    null,
                    null,
                    DateTime.UtcNow,
                    description));

            // set the given password
            if (!string.IsNullOrEmpty(password))
            {
                // Null or empty passwords are not set at all.
                projectPasswordService.SetProjectPassword(projectModel, password, repository);
            }

            // Only the id is returned; Create reads the full model back from the repository.
            return projectModel.Id;
        }

        private string[] GetDefaultColor()
        {
            // Builds a new array on every call, so changing one project's background cannot change
            // another's.
            return new[] { "255", "169", "167", "147" };
        }
    }
}
