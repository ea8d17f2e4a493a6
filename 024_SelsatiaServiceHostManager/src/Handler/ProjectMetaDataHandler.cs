/*
 * Serves create, read, update and delete requests for project metadata. Create and update hand the
 * body stream to the metadata service, which returns the project id. Read and delete take the id
 * from the URL text after "ProjectMetadata/". Each write builds a change event, pushes it to
 * connected clients and returns it in an Atom feed with status 200. Delete also removes the
 * project's configuration service.
 */
using System;
using System.Xml.Linq;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;
using Selsatia.Service.HostManager.Persistence;
using Selsatia.Service.HostManager.Service;

namespace Selsatia.Service.HostManager.Handler
{
    /// <inheritdoc />
    /// <summary>
    ///     Handles metadata CRUD
    /// </summary>
    public class ProjectMetaDataHandler : IProjectMetaDataHandler
    {
        private readonly IClientNotifier clientNotifier;
        private readonly IEventFactory eventFactory;
        private readonly IProjectMetaDataService projectMetaDataService;
        private readonly IConfigurationServiceManager configurationServiceManager;
        private readonly ISyndicationFactory syndicationFactory;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProjectMetaDataHandler" /> class.
        /// </summary>
        /// <param name="projectMetaDataService">The project metadata service.</param>
        /// <param name="clientNotifier">The client notifier.</param>
        /// <param name="eventFactory">The event factory.</param>
        /// <param name="configurationServiceManager">The configuration service manager.</param>
        /// <param name="syndicationFactory">The syndication factory.</param>
        public ProjectMetaDataHandler(IProjectMetaDataService projectMetaDataService, IClientNotifier clientNotifier,
            IEventFactory eventFactory, IConfigurationServiceManager configurationServiceManager,
            ISyndicationFactory syndicationFactory)
        {
            this.projectMetaDataService = projectMetaDataService;
            this.clientNotifier = clientNotifier;
            this.eventFactory = eventFactory;
            this.configurationServiceManager = configurationServiceManager;
            this.syndicationFactory = syndicationFactory;
        }

        /// <inheritdoc />
        public ExecutionContext ExecutionThread { get; }

        /// <inheritdoc />
        public IRequestParser Parser { get; }

        /// <inheritdoc />
        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject,
            IRequestParameter parameter = null)
        {
            // The cast throws InvalidCastException for any body that is not a BinaryDataObject.
            BinaryDataObject binaryDataObject = (BinaryDataObject)dataObject;
            // Create and Update call the same service method and differ only in the kind of change
            // event they build.
            string projectId = this.projectMetaDataService.CreateOrUpdateProject(binaryDataObject.Content);
            XElement changeEventXml = this.eventFactory.CreateCreateResponseXml(projectId);
            // Clients are notified before the response is built, so if notification throws, no
            // feed is returned to the caller.
            this.clientNotifier.NotifyClients(changeEventXml);
            return new DataHandlerResult(
                new Atom10FeedDataObject(this.syndicationFactory.CreateFeed(new[] { changeEventXml })), 200);
        }

        /// <inheritdoc/>
        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            // The id is whatever follows "ProjectMetadata/" in the URL, including any query
            // string.
            string projectId = this.GetId(httpRequest.Url.ToString());
            this.projectMetaDataService.DeleteProject(projectId);
            // The stored metadata is deleted before the project's running configuration service is
            // removed.
            this.configurationServiceManager.RemoveService(projectId);
            XElement changeEventXml = this.eventFactory.CreateDeleteResponseXml(projectId);
            this.clientNotifier.NotifyClients(changeEventXml);
            return new DataHandlerResult(
                new Atom10FeedDataObject(this.syndicationFactory?.CreateFeed(new[] { changeEventXml })), 200);
        }

        /// <inheritdoc />
        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            string projectId = this.GetId(httpRequest.Url.ToString());
            // A URL ending in "ProjectMetadata/" gives an empty id, which asks for every project.
            if(projectId == string.Empty)
            {
                var projects = this.projectMetaDataService.GetProjects();
                return new DataHandlerResult(
                    new Atom10FeedDataObject(this.syndicationFactory.CreateFeed(projects)), 200);
            }
            var responseProject = this.projectMetaDataService.GetProject(projectId);
            // When the service has no project with this id it returns null, and the caller gets a
            // 404 with no body.
            return responseProject == null ? new HandlerResult(404) : new DataHandlerResult(new Atom10FeedDataObject(this.syndicationFactory.CreateFeed(new []{responseProject})), 200);
        }

        /// <summary>
        /// Works like Create but emits an update event instead of a create event.
        /// </summary>
        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            BinaryDataObject binaryDataObject = (BinaryDataObject)dataObject;
            string projectId = this.projectMetaDataService.CreateOrUpdateProject(binaryDataObject.Content);
            XElement changeEventXml = this.eventFactory.CreateUpdateResponseXml(projectId);
            this.clientNotifier.NotifyClients(changeEventXml);
            return new DataHandlerResult(
                new Atom10FeedDataObject(this.syndicationFactory?.CreateFeed(new[] { changeEventXml })), 200);
        }

        private string GetId(string url)
        {
            // For ".../ProjectMetadata/abc" the split gives ["...", "abc"] and returns "abc". If
            // the marker is absent, index 1 is out of range and this throws. If it appears twice,
            // only the text between the first and second occurrence is returned.
            return url.Split(new[] { UrlConstants.ProjectMetadata + "/" }, StringSplitOptions.None)[1];
        }
    }
}
