namespace Selsatia.Sollemex.Core.ProjectMetadata
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
    using Selsatia.Sollemex.Core.Contracts.Projects;

    /// <summary>
    /// Implementation of <see cref="IUpdateWorkbenchProjectService"/>.
    /// </summary>
    internal class UpdateWorkbenchProjectService : IUpdateWorkbenchProjectService
    {
        /// <summary>
        /// The workbench project services.
        /// </summary>
        private readonly IWorkbenchProjectsService workbenchProjectsService;

        /// <summary>
        /// The port manager.
        /// </summary>
        private readonly IPortManager portManager;

        /// <summary>
        /// The repository factory.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateWorkbenchProjectService"/> class.
        /// </summary>
        /// <param name="workbenchProjectsService">The workbench projects service.</param>
        /// <param name="portManager">The port manager.</param>
        /// <param name="repositoryFactory">The repository factory.</param>
        public UpdateWorkbenchProjectService(
            IWorkbenchProjectsService workbenchProjectsService,
            IPortManager portManager,
            IRepositoryFactory repositoryFactory)
        {
            this.workbenchProjectsService = workbenchProjectsService;
            this.portManager = portManager;
            this.repositoryFactory = repositoryFactory;
        }

        /// <summary>
        /// Modifies a project.
        /// </summary>
        /// <param name="projectModifications">The project modifications.</param>
        /// <param name="workBenchProject">The work bench project.</param>
        /// <param name="historyKey">The history key</param>
        public void ModifyProject(Action<IProjectModel> projectModifications, IProjectModel workBenchProject, string historyKey = null)
        {
            // modify the project in current loaded workbench project
            // make the changes visible in UI and future usage software
            projectModifications.Invoke(workBenchProject);
            // The same modification is applied twice: once to the workbench copy, which is pushed
            // to the metadata service, and once to the repository copy.
            this.workbenchProjectsService.UpdateProject(workBenchProject);

            // set up the connection
            this.portManager.SetupConnectionForProject(workBenchProject.Id.Id);

            // load the project using repository
            // make the modifications using the repository
            // and save those modifications in the project database
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // The repository copy is a separate object from the workbench instance, so the
                // modifications must be applied to it again.
                var innerProjectRepository = repository.GetById<IProjectModel>(workBenchProject.Id);
                projectModifications.Invoke(innerProjectRepository);

                // Without a history key the change is saved directly; with one, the save is
                // recorded under that key.
                if (historyKey == null)
                {
                    repository.UpdateAndSave(innerProjectRepository);
                }
                else
                {
                    repository.Update(innerProjectRepository);
                    repository.SaveChanges(historyKey);
                }
            }
        }
    }
}
