/*
 * Wraps a shared service connector to read, create, update and delete project metadata and to post
 * usage statistics against the host manager service. Each call goes through GetConnector, which
 * sets the connector's base address from the current settings before returning it, so one
 * connector instance can serve every request. Reads parse a valid response into a syndication feed
 * or entry. Invalid reads return empty objects rather than null. Create, update and delete calls
 * ignore the response.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata;
using static Selsatia.Sollemex.ConfigurationServiceClient.Service.ServiceConnector;
using Selsatia.Sollemex.Universal.Properties;
using SyndicationHandler = Selsatia.Sollemex.ConfigurationServiceClient.Cache.SyndicationHandler;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ProjectMetadata
{
    /// <summary>
    /// Manages the accessing (and serializing) of ProjectMetadata elements using a <see cref="ServiceConnector"/>
    /// </summary>
    internal class MetadataConfigurationServiceManager : IMetadataConfigurationServiceManager
    {
        private readonly IServiceConnector serviceConnector;

        /// <summary>
        /// Constructor
        /// </summary>
        public MetadataConfigurationServiceManager(IServiceConnector createServiceConnector)
        {
            this.serviceConnector = createServiceConnector;
            // The base address is set here and again on every GetConnector call, so a later change
            // to the setting, or to the connector's BaseUri, is overridden before each request.
            this.serviceConnector.BaseUri = new Uri(Settings.Default.HostManagerServiceUri, UriKind.Absolute);
        }

        public SimpleSyndicationFeed GetProjectsSyndicationFeed()
        {
            const string uriString = "ProjectMetadata/";
            IServiceResponse serviceResponse = this.GetConnector().Read(uriString);
            // An invalid response yields an empty feed, so callers always get a non-null feed.
            if (serviceResponse.IsValid)
            {
                // The reader is disposed once the feed is built, so the returned feed must not
                // depend on it staying open.
                using (var reader = serviceResponse.DataResponse.CreateReader())
                {
                    return SyndicationHandler.CreateSyndicationFeed(reader);
                }
            }

            return new SimpleSyndicationFeed();
        }

        public SimpleSyndicationItem Get(string projectId)
        {
            // Appends the id straight onto the collection path, for example project id "p1" gives
            // "ProjectMetadata/p1".
            var uriString = "ProjectMetadata/" + projectId;
            IServiceResponse serviceResponse = this.GetConnector().Read(uriString);

            if (serviceResponse.IsValid)
            {
                using (var reader = serviceResponse.DataResponse.CreateReader())
                {
                    return SyndicationHandler.CreateEntry(reader);
                }
            }

            return new SimpleSyndicationItem();
        }

        public void Delete(string projectId)
        {
            var uriString = "ProjectMetadata/" + projectId;
            this.GetConnector().Delete(uriString);
        }

        public string GetPort(string projectId)
        {
            // Sends a body of the form <ProjectId>id</ProjectId> as a create (POST-style) request
            // to an operation endpoint rather than to a resource collection.
            var requestXml = new XElement("ProjectId", projectId);
            const string uriString = "/operations/GetPortForProject";

            var response = this.GetConnector().Create(uriString, requestXml);

            if (response.IsValid)
            {
                // Takes the first element named Port anywhere in the response, including the root
                // itself, and casts it to its text value.
                var port = (string)response.DataResponse.DescendantsAndSelf("Port").First();

                return port;
            }

            // An empty string, not null, signals that no port could be obtained.
            return string.Empty;
        }

        public void CreateProject(XElement projectXml)
        {
            const string uriString = "ProjectMetadata";

            this.GetConnector().Create(uriString, projectXml);
        }

        public void UpdateProject(XElement projectXml)
        {
            const string uriString = "ProjectMetadata";

            this.GetConnector().Update(uriString, projectXml);
        }

        public void PostUsageStatistics(string deviceId, System.IO.Stream data)
        {
            string uriString = BuildUriString(deviceId);
            // The timeout is 10 seconds converted to 10000 milliseconds, and a fresh cancellation
            // token is created per call, so the caller cannot cancel this post.
            this.GetConnector().Create(uriString, data, "json", new RequestCancellationToken(), (int)TimeSpan.FromSeconds(10).TotalMilliseconds);
        }

        private static string BuildUriString(string deviceId)
        {
            // UriBuilder supplies a placeholder host that PathAndQuery drops; deviceId "d1" gives
            // "/UsageStatistics?deviceid=d1", with deviceId inserted unchanged.
            var builder = new UriBuilder { Path = "UsageStatistics", Query = "deviceid=" + deviceId };
            return builder.Uri.PathAndQuery;
        }

        private IServiceConnector GetConnector()
        {
            this.serviceConnector.BaseUri = new Uri(Settings.Default.HostManagerServiceUri, UriKind.Absolute);

            return this.serviceConnector;
        }
    }
}
