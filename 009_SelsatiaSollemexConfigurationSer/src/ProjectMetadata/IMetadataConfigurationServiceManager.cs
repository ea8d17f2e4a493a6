using System.IO;
using System.ServiceModel.Syndication;
using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata
{
    /// <summary>
    /// Manages all communications from and to the project-meta-data Configuration web service.
    /// </summary>
    public interface IMetadataConfigurationServiceManager
    {
        /// <summary>
        /// Returns an xml-like aggregate list with Project metadata from the projects list.
        /// </summary>
        SimpleSyndicationFeed GetProjectsSyndicationFeed();
       
        /// <summary>
        /// Gets the Port assigned to the given project.
        /// </summary>
        /// <param name="projectId">The Id of the given Project</param>
        /// <returns>The Port assigned by the service</returns>
        string GetPort(string projectId);

        /// <summary>
        /// Creates a project entry on the meta-data service on a given project-xml file from the Settings\Projects directory.
        /// </summary>
        /// <param name="projectXml">The project metadata XML Element.</param>
        void CreateProject(XElement projectXml);

        /// <summary>
        /// Updates a project on the meta-data service using a given project xml file.
        /// </summary>
        /// <param name="projectXml">The project metadata XML Element.</param>
        void UpdateProject(XElement projectXml);

        /// <summary>Gets the item matching the id.</summary>
        /// <param name="projectId">The id of the item.</param>
        /// <returns>The item.</returns>
        SimpleSyndicationItem Get(string projectId);

        /// <summary>
        /// Deletes a project with a given id.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        void Delete(string projectId);

        /// <summary>Posts usage statistics to the server.</summary>
        /// <param name="deviceId">Id of the device to associate the stats with</param>
        /// <param name="data">Data stream of the usage statistics to post</param>
        void PostUsageStatistics(string deviceId, Stream data);
    }
}
