using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Selsatia.Service.HostManager.Persistence
{
    /// <summary>
    /// Project metadata store; both the create and update handlers call the same
    /// CreateOrUpdateProject method.
    /// </summary>
    public interface IProjectMetaDataService
    {
        /// <summary>
        ///     Gets the projects.
        /// </summary>
        /// <returns> List of existing projects in project metadata URL format </returns>
        IEnumerable<XElement> GetProjects();

        /// <summary>
        ///     Creates a project metadata .
        /// </summary>
        /// <param name="projectStream">The Stream of project metadata. </param>
        /// <returns> The project Id </returns>
        string CreateOrUpdateProject(Stream projectStream);
        /// <summary>
        ///     Gets the project.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <returns> The project metadata </returns>
        XElement GetProject(string projectId);

        /// <summary>
        ///     Deletes the project.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        void DeleteProject(string projectId);
    }
}
