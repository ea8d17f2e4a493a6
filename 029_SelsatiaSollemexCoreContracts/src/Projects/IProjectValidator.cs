using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    /// <summary>
    /// Checks and generates project names. Pass the project's own id as idToExclude so that
    /// renaming a project to its current name counts as unique.
    /// </summary>
    public interface IProjectValidator
    {
        /// <summary>
        /// Checks if the project name is unique.
        /// </summary>
        /// <param name="idToExclude">The id to exclude.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        bool IsProjectNameUnique(IIdObject idToExclude, string name);

        /// <summary>
        /// Creates a unique project name.
        /// </summary>
        /// <returns></returns>
        string CreateUniqueProjectName(string baseName = null);
    }
}
