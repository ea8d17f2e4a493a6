namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using System.Threading.Tasks;

    /// <summary>
    /// Imports a template project file; the returned task completes when the import has finished.
    /// </summary>
    public interface ITemplateProjectImportOperation
    {
        /// <summary>
        /// Runs the import of templateProjects
        /// </summary>
        /// <param name="fileName">import file path</param>
        /// <returns>Task that represents the operation</returns>
        Task Execute(string fileName);
    }
}
