namespace Sollemex.LegacyModule.Project.Operations
{
    using System.Threading.Tasks;

    /// <summary>
    /// The i project import operation.
    /// </summary>
    public interface IProjectImportOperation
    {
        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="sourcePath">
        /// The source path.
        /// </param>
        /// <returns>
        /// The import task.
        /// </returns>
        Task Execute(string sourcePath);
    }
}
