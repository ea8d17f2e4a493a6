namespace Selsatia.Sollemex.Core.Contracts.Projects.Export
{
    using System.Threading.Tasks;

    /// <summary>
    /// Exports projects to files or streams
    /// </summary>
    public interface IProjectExportService
    {
        /// <summary>
        /// Exports the project to the given file
        /// </summary>
        /// <param name="project">project to export</param>
        /// <param name="filePath">target file path</param>
        Task Export(IProjectModel project, string filePath);

        /// <summary>
        /// Exports the project into a stream
        /// </summary>
        /// <param name="project">project to export</param>
        /// <returns>stream holding the exported project</returns>
        Task<IStream> ExportStreamAsync(IProjectModel project);

        /// <summary>
        /// Exports the project to the given file without passwords
        /// </summary>
        /// <param name="project">project to export</param>
        /// <param name="fileNameTarget">target file path</param>
        Task ExportWithoutPasswordsAsync(IProjectModel project, string fileNameTarget);
    }
}
