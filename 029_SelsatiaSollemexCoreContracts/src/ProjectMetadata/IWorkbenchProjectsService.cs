namespace Selsatia.Sollemex.Core.Contracts.ProjectMetadata
{
    using Universal.Collections;

    using Selsatia.Sollemex.Core.Contracts.Projects;

    /// <summary>
    /// Reads and writes the projects held in the workbench metadata. GetProjects returns an
    /// observable collection, so bound views follow additions and removals. Projects are addressed
    /// by their string id.
    /// </summary>
    public interface IWorkbenchProjectsService
    {
        /// <summary>
        /// Get all projects stored in metadata
        /// </summary>
        /// <returns>List of project models</returns>
        IObservableCollection<IProjectModel> GetProjects();

        /// <summary>
        /// Remove a project from the workbench
        /// </summary>
        /// <param name="projectId">Id of the project.</param>
        void DeleteProject(string projectId);

        /// <summary>
        /// Get a project by id
        /// </summary>
        /// <param name="id"> Project id</param>
        /// <returns>The project matching the input id</returns>
        IProjectModel Get(string id);

        /// <summary>
        /// Update a project.
        /// </summary>
        /// <param name="projectModel">The project.</param>
        void UpdateProject(IProjectModel projectModel);

        /// <summary>
        /// Adds a given project.
        /// </summary>
        /// <param name="projectModel">The project.</param>
        void CreateProject(IProjectModel projectModel);
    }
}
