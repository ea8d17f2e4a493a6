namespace Selsatia.Sollemex.Core.Import
{
	using System;
	using System.IO;
	using System.Threading.Tasks;

	using ConfigurationServiceClient.Contracts;

	using Contracts.Device;
	using Contracts.Projects;
	using Contracts.ProjectMetadata;

	internal class ProjectMetadataImportService : IProjectImportService
	{
		private readonly IWorkbenchProjectsService workbenchProjectsService;
		private readonly IPortManager portManager;
		private readonly IInternalProjectImportHandler projectImportHandler;
		private readonly IRepositoryFactory repositoryFactory;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectMetadataImportService"/> class.
		/// </summary>
		/// <param name="workbenchProjectsService">The workbench projects service.</param>
		/// <param name="portManager">The port manager.</param>
		/// <param name="projectImportHandler">The project import handler.</param>
		/// <param name="repositoryFactory">The repository factory.</param>
		public ProjectMetadataImportService(IWorkbenchProjectsService workbenchProjectsService, IPortManager portManager,
			IInternalProjectImportHandler projectImportHandler, IRepositoryFactory repositoryFactory)
		{
			this.workbenchProjectsService = workbenchProjectsService;
			this.portManager = portManager;
			this.projectImportHandler = projectImportHandler;
			this.repositoryFactory = repositoryFactory;
		}

		/// <summary>
		/// Imports the specified project from an exported zip file.
		/// </summary>
		/// <param name="projectStream">The project export stream.</param>
		/// <param name="duplicating">Indicates if only a duplicate should be imported or not.</param>
		/// <param name="importInfo">Import name.</param>
		/// <param name="projectNameSuffix">Suffix of the project name.</param>
		/// <param name="updateDevice">if set to <c>true</c> [update device].</param>
		/// <param name="importAsNew">if set to <c>true</c> [import as new project].</param>
		/// <param name="getActiveProject">if set to <c>true</c> [get currently active project].</param>
		/// <param name="deviceId">Optional GUID of device to be updated.</param>
		/// <param name="newProjectId">The new project identifier.</param>
		/// <returns>An import result.</returns>
		public async Task<IProjectImportResult> Import(Stream projectStream, bool duplicating, string importInfo = "",
			string projectNameSuffix = null, bool updateDevice = true, bool importAsNew = false,
				bool getActiveProject = false, string deviceId = null, string newProjectId = null)
		{
			// The caller's id is used when given, so the port setup, the import and the cleanup
			// all use the same project id.
			newProjectId = newProjectId ?? Guid.NewGuid().ToString();
			this.portManager?.SetupConnectionForProject(newProjectId);

			var result = await this.projectImportHandler.Import(projectStream, duplicating, importInfo, projectNameSuffix, updateDevice, importAsNew, getActiveProject, deviceId, newProjectId)
				.ConfigureAwait(false);

			// On failure the partly created workbench project is deleted and the result is
			// returned as it is, including its exception.
			if (result.Exception != null)
			{
				this.workbenchProjectsService?.DeleteProject(newProjectId);
				return result;
			}

			// The repository factory may be null. Then createdProject is null and is still passed
			// to CreateProject.
			using (var repository = this.repositoryFactory?.CreateRepository())
			{
				// The imported project is stored under NewProjectPrefix plus the new id, so it
				// must be looked up with the same composed key.
				var createdProject = repository?.GetById<IProjectModel>(new IdObject(ProjectImportHandler.NewProjectPrefix + newProjectId, newProjectId));
				this.workbenchProjectsService?.CreateProject(createdProject);
				return result;
			}
		}
	}
}
