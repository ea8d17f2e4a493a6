namespace Selsatia.Sollemex.Core.Project.Serializer
{
    using System.Threading.Tasks;

    using Selsatia.Sollemex.Core.Contracts.Projects;

    /// <summary>
    /// Describes a service which exports project creation results into file.
    /// </summary>
    public interface IProjectCreationReportSerializer
    {
        /// <summary>
        /// Serializes a <see cref="IProjectCreationResult"/> and stores it in a spreadsheet file.
        /// </summary>
        /// <param name="filePath">The path to write the report.</param>
        /// <param name="creationResult">The project creation result entries.</param>
        /// <returns>The task of the serialization.</returns>
        Task Serialize(string filePath, IProjectCreationResult creationResult);
    }
}
