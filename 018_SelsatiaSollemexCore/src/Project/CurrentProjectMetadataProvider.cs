/*
 * Wraps another current-project provider and passes each call straight through to it, except
 * opening. Opening first sets up the port connection for the requested project's id. It then loads
 * the project again by that id from a freshly created repository and opens the loaded model
 * instead of the one passed in. The constructor refuses to wrap another instance of this same
 * class.
 */
namespace Selsatia.Sollemex.Core.Project
{
    using System;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;

    internal class CurrentProjectMetadataProvider
        : ICurrentProjectProvider
    {
        private readonly ICurrentProjectProvider decorated;
        private readonly IPortManager portManager;
        private readonly IRepositoryFactory repositoryFactory;

        public CurrentProjectMetadataProvider(
            ICurrentProjectProvider decorated,
            IPortManager portManager,
            IRepositoryFactory repositoryFactory)
        {
            // The check covers only the provider handed in directly; an instance of this class
            // further down a chain of other decorators is not detected.
            if (decorated is CurrentProjectMetadataProvider)
            {
                throw new ArgumentException("decorated", "should not decorate it self");
            }

            this.decorated = decorated;
            this.portManager = portManager;
            this.repositoryFactory = repositoryFactory;
        }

        public bool IsProjectOpen()
        {
            return this.decorated.IsProjectOpen();
        }

        public bool CloseProject()
        {
            return this.decorated.CloseProject();
        }

        public IIdObject GetCurrentProjectId()
        {
            return this.decorated.GetCurrentProjectId();
        }

        public ProjectOpenResult OpenProject(IProjectModel projectMetadataModel)
        {
            // The connection is set up before the repository is created, so the lookup below runs
            // after the setup call. The passed model is used only for its id and for the error
            // text.
            this.portManager.SetupConnectionForProject(projectMetadataModel.Id.Id);

            using (var r = this.repositoryFactory.CreateRepository())
            {
                var projectModel = r.GetById<IProjectModel>(projectMetadataModel.Id);

                // A missing project raises an exception and the wrapped provider is never asked to
                // open anything. The connection set up above is not undone here.
                if (projectModel == null)
                {
                    throw new Exception(
                        $"Project '{projectMetadataModel}' not found on real service {this.portManager}");
                }

                // The return sits inside the using block, so the repository is disposed only after
                // the wrapped provider has finished opening.
                return this.decorated.OpenProject(projectModel);
            }
        }

        public IProjectModel GetCurrentOpenedProject()
        {
            return this.decorated.GetCurrentOpenedProject();
        }

        public bool IsProjectOpen(IServiceObject project)
        {
            return this.decorated.IsProjectOpen(project);
        }

        public void ForceCloseProject()
        {
            this.decorated.ForceCloseProject();
        }

        public void UpdateLastChangedProperty(IRepository repository)
        {
            this.decorated.UpdateLastChangedProperty(repository);
        }

        public bool IsInProject(IServiceObject trans)
        {
            return this.decorated.IsInProject(trans);
        }

        public bool IsInProject(IIdObject trans)
        {
            return this.decorated.IsInProject(trans);
        }

        public T GetSystemSettings<T>()
            where T : class, ISystemSettingsModel
        {
            return this.decorated.GetSystemSettings<T>();
        }

        public ISystemSettingsModel GetSystemSettingsByType(SystemTypeEnum systemType)
        {
            return this.decorated.GetSystemSettingsByType(systemType);
        }

        public System.Collections.Generic.IEnumerable<ISystemSettingsModel> GetSystemsSettings()
        {
            return this.decorated.GetSystemsSettings();
        }
    }
}
