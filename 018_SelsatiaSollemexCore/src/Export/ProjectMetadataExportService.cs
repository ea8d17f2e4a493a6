/*
 * Wraps the project export handler so that each export first sets up the port connection for the
 * project. It then exports a fresh copy of the project, loaded by its id from a new repository.
 * All three operations follow the same order: connection setup, repository creation, lookup by
 * project.Id, then delegation to the handler. The handler's result or task is passed back to the
 * caller.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Export;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Export
{
    internal class ProjectMetadataExportService : IProjectExportService
    {
        private readonly IInternalProjectExportHandler projectExportHandler;
        private readonly IPortManager portManager;
        private readonly IRepositoryFactory repositoryFactory;

        public ProjectMetadataExportService(IInternalProjectExportHandler projectExportHandler,
            IPortManager portManager, IRepositoryFactory repositoryFactory)
        {
            this.projectExportHandler = projectExportHandler;
            this.portManager = portManager;
            this.repositoryFactory = repositoryFactory;
        }

        public async Task Export(IProjectModel project, string filePath)
        {
            // The connection is set up from project.Id.Id before any repository is opened.
            portManager.SetupConnectionForProject(project.Id.Id);

            using (var repository = repositoryFactory.CreateRepository())
            {
                // The passed model is used only for its id; the handler receives the copy loaded
                // here.
                var projectModel = repository.GetById<IProjectModel>(project.Id);
                await projectExportHandler.Export(projectModel, filePath);
            }
        }

        public async Task<IStream> ExportStreamAsync(IProjectModel project)
        {
            portManager.SetupConnectionForProject(project.Id.Id);

            using (var repository = repositoryFactory.CreateRepository())
            {
                var projectModel = repository.GetById<IProjectModel>(project.Id);
                // Awaiting inside the using keeps the repository open until the handler has
                // returned the stream.
                return await projectExportHandler.ExportStreamAsync(projectModel);
            }
        }

        public Task ExportWithoutPasswordsAsync(IProjectModel project, string fileNameTarget)
        {
            portManager.SetupConnectionForProject(project.Id.Id);

            using (var repository = repositoryFactory.CreateRepository())
            {
                var projectModel = repository.GetById<IProjectModel>(project.Id);
                return projectExportHandler.ExportWithoutPasswordsAsync(projectModel, fileNameTarget);
            }
        }
    }
}
