namespace Selsatia.Sollemex.Core.Contracts.Projects.Export
{
    using System.Threading.Tasks;

    /// <summary>
    /// UI entry point for export. Execute runs synchronously; the password-free variant can be
    /// awaited.
    /// </summary>
    public interface IProjectExportViewModel
    {
        /// <summary>
        /// Exports the project
        /// </summary>
        /// <param name="project">project to export</param>
        void Execute(IProjectModel project);

        /// <summary>
        /// Exports the project without passwords
        /// </summary>
        /// <param name="project">project to export</param>
        Task ExecuteAndRemovePasswordsAsync(IProjectModel project);
    }
}
