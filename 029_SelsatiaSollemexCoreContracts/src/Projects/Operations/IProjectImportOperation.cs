namespace Selsatia.Sollemex.Core.Contracts.Projects.Operations
{
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// Imports, stores and starts the handling of a project
    /// </summary>
    public interface IProjectImportOperation
    {
        /// <summary>
        /// Open, create and store project into repository.
        /// </summary>
        /// <param name="fileStream">file from which project should be imported</param>
        /// <param name="projectNameSuffix">Suffix of Projectname if project can't get opened with the original</param>
        /// <param name="getActiveProject">Should we get the active imported project?</param>
        /// <param name="deviceId">Id of device that should be used for import</param>
        /// <returns>an instance of project import operation result</returns>
        Task<IProjectImportResult> Execute(FileStream fileStream, string projectNameSuffix = null, bool getActiveProject = false, string deviceId = null);

        /// <summary>
        /// Shows the project import result overlay and navigates to the projects workbench
        /// </summary>
        /// <param name="projectImportResult">The project import result object</param>
        Task ShowImportResultAndNavigateToWorkbenchView(IProjectImportResult projectImportResult);
    }
}
