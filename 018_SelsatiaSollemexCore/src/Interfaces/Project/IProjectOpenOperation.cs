using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Interfaces.Project
{
    /// <summary>
    /// Contract for <see cref="Selsatia.Sollemex.Core.Operations.ProjectOperations.ProjectOpenOperationBase"/>
    /// operations.
    /// </summary>
    public interface IProjectOpenOperation
    {
        /// <summary>
        /// Gets a value whether the project had a correct formatted version or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [version matches]; otherwise, <c>false</c>.
        /// </value>
        bool VersionMatches { get; }

        /// <summary>
        /// Handles the version mismatch specified project.
        /// </summary>
        /// <param name="model">The model.</param>
        void HandleVersionMismatch(IProjectModel model);
    }
}
