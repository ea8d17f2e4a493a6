namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using System.Threading.Tasks;
    
    /// <summary>
    /// Imports a Terminalproject into Sollemex
    /// </summary>
    public interface ITerminalProjectImportOperation
    {
        /// <summary>
        /// Runs the import of terminalproject
        /// </summary>
        /// <param name="fileName">import file path</param>
        /// <returns>Task that represents the operation</returns>
        Task Execute(string fileName);
    }
}
