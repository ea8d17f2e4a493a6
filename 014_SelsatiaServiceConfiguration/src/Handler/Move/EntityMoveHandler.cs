using System;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Helper;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.Builder;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.Factory;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.DataObject.Factory;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Args.Builder;
using Selsatia.Service.Configuration.Event.Extended;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;
using Selsatia.Service.Configuration.Handler.Result.Builder;
using Selsatia.Service.Configuration.Service.Data;
using Selsatia.Service.Configuration.Service.DataModel;
using Selsatia.Service.Configuration.Service.Move.Manipulator;
using Selsatia.Service.Configuration.Xml.Parser;
using log4net;

namespace Selsatia.Service.Configuration.Handler.Move
{
    /// <summary>
    /// POST operations/move?srcurl={entity}&amp;target={collection}&amp;smartindex={index}: moves
    /// the entity with its children into the target collection as one undo step, publishes the
    /// changes and answers 201 with the new URL as location and the changes as body.
    /// </summary>
    public class EntityMoveHandler : IHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(EntityMoveHandler));

        private readonly IDataContextFactory dataContextFactory;
        private readonly IDataModelService dataModelService;
        private readonly IEntityKeyFactory entityKeyFactory;
        private readonly IDtoFactory dtoFactory;
        private readonly IEventFactory<IEventCollection> eventFactory;
        private readonly IDocumentParser documentParser;

        public EntityMoveHandler(IDataContextFactory dataContextFactory, IDataModelService dataModelService, IEntityKeyFactory entityKeyFactory, IDtoFactory dtoFactory, IEventFactory<IEventCollection> eventFactory, IDocumentParser documentParser)
        {
            this.dataContextFactory = dataContextFactory;
            this.dataModelService = dataModelService;
            this.entityKeyFactory = entityKeyFactory;
            this.dtoFactory = dtoFactory;
            this.eventFactory = eventFactory;
            this.documentParser = documentParser;
        }

        public ExecutionContext ExecutionThread => ExecutionContext.MainThread;

        public IRequestParser Parser => null;

        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            var source = httpRequest.Query.GetValue("srcurl");
            var target = httpRequest.Query.GetValue("target");
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(target))
            {
                return new HandlerResult("Query parameters srcurl and target are required.", 400);
            }

            var sourceUrl = new RestUri(source, UriKind.RelativeOrAbsolute).TrimmedBaseUri();
            var targetUrl = new RestUri(target, UriKind.RelativeOrAbsolute).TrimmedBaseUri();
            var smartIndex = httpRequest.Query.GetValue("smartindex") ?? string.Empty;

            using (var publishEvent = this.eventFactory.GetEvent())
            {
                var eventCollection = new EventCollectionBuilder().WithSource(EventSource.User).Build();
                var dataContext = string.IsNullOrEmpty(sourceUrl.ProjectId)
                    ? this.dataContextFactory.CreateWithoutUndo(eventCollection)
                    : this.dataContextFactory.CreateWithUndo(new EntityKeyString(sourceUrl.ProjectId), eventCollection);
                dataContext.UserName = httpRequest.UserName;
                try
                {
                    var movedUrl = new XmlEntityMoveServiceBuilder()
                        .WithDataContext(dataContext)
                        .WithDataModelService(this.dataModelService)
                        .WithEntityKeyFactory(this.entityKeyFactory)
                        .WithDocumentFactory(this.documentParser)
                        .WithEntityManipulator(new SmartIndexSetter(this.documentParser, new XmlEntityContentFactory(), smartIndex))
                        .WithEventCollector(eventCollection)
                        .Build()
                        .Move(sourceUrl, targetUrl);
                    if (movedUrl == null)
                    {
                        return new HandlerResult($"{sourceUrl} could not be moved to {targetUrl}.", 404);
                    }

                    publishEvent.Publish(eventCollection);
                    return new DataHandlerResultBuilder(this.dtoFactory.Create(eventCollection))
                        .WithStatusCode(201)
                        .WithLocationHeader(movedUrl.ToString())
                        .Build();
                }
                catch (ModelException e)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 404);
                }
                finally
                {
                    this.dataContextFactory.DisposeContext(dataContext);
                }
            }
        }

        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }
    }
}
