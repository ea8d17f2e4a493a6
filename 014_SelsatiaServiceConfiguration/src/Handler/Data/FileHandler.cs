using System;
using Selsatia.BaseSystem.Helper;
using Selsatia.BaseSystem.Rest;
using Selsatia.Service.Configuration.ChangeLog;
using Selsatia.Service.Configuration.Data;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.DataContext.Pool;
using Selsatia.Service.Configuration.DataModel;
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
using log4net;

namespace Selsatia.Service.Configuration.Handler.Data
{
    /// <summary>
    /// The file collections: POST stores the body as a new file (201, its URL as location), GET
    /// of a file gives its bytes, GET of a collection its feed, DELETE removes a file. Changes are
    /// logged in the project's change log, published and answered as change events.
    /// </summary>
    public class FileHandler : IHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(FileHandler));

        private readonly IDataContextPool dataContextPool;
        private readonly IEventFactory<IEventCollection> eventFactory;
        private readonly IDtoFactory dtoFactory;

        public FileHandler(IDataContextPool dataContextPool, IEventFactory<IEventCollection> eventFactory, IDtoFactory dtoFactory)
        {
            this.dataContextPool = dataContextPool;
            this.eventFactory = eventFactory;
            this.dtoFactory = dtoFactory;
        }

        public ExecutionContext ExecutionThread => ExecutionContext.MainThread;

        public IRequestParser Parser => null;

        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            var binary = dataObject as BinaryDataObject;
            if (binary == null)
            {
                return new HandlerResult("Request must contain the file as body.", 400);
            }

            return Write(httpRequest, (persistence, url, events) =>
            {
                var file = persistence.Insert(url, binary.Content);
                events.Add(new EntityChangedEventArgsBuilder().WithAction(file.Id, RestUri(file.Url), ChangeAction.Create).WithChangedTime(file.LastModified).WithEtag(file.Version.Value).Build());
                return file.Url.ToString();
            });
        }

        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return Write(httpRequest, (persistence, url, events) =>
            {
                if (!persistence.Exists(url))
                {
                    throw new ResourceNotFoundException(url.ToString(), "File not found");
                }

                persistence.Delete(url, events);
                return null;
            });
        }

        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            var url = httpRequest.Url.TrimmedBaseUri();
            var dataContext = dataContextPool.Get(httpRequest.Method, url);
            var handedOn = false;
            try
            {
                var persistence = dataContext.CreateFilePersistence();
                if (url.Type == RestUriParser.ResourceType.Collection)
                {
                    var files = persistence.GetCollection(url);
                    handedOn = true; // the deferred feed disposes the context after writing
                    return new DataHandlerResult(dtoFactory.Create(files, httpRequest.Url, dataContext), HandlerResult.StatusOk);
                }

                return persistence.Exists(url)
                    ? new DataHandlerResult(dtoFactory.Create(persistence.GetContent(url)), HandlerResult.StatusOk)
                    : new HandlerResult($"{url} not found", 404);
            }
            finally
            {
                if (!handedOn)
                {
                    dataContextPool.DisposeContext(dataContext);
                }
            }
        }

        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        private static BaseSystem.Url.RestUri RestUri(Uri url) => BaseSystem.Url.RestUri.FromUri(url);

        private HandlerResult Write(IHttpRequest httpRequest, Func<IFilePersistence, BaseSystem.Url.RestUri, IEventCollection, string> write)
        {
            var url = httpRequest.Url.TrimmedBaseUri();
            using (var requestEvent = eventFactory.GetEvent())
            {
                var events = new EventCollectionBuilder().Build();
                var dataContext = dataContextPool.Get(httpRequest.Method, url, events);
                dataContext.UserName = httpRequest.UserName;
                try
                {
                    dataContext.BeginTransaction(TransactionType.Write);
                    if (dataContext.UndoStack != null)
                    {
                        dataContext.StartNewUndoOperation();
                    }

                    var location = write(dataContext.CreateFilePersistence(), url, events);
                    using (var changeLog = dataContext.CreateBuildEventedChangeLog(url.ProjectUrl))
                    {
                        changeLog?.CreateChangeLogEntry(location == null ? ChangeLogAction.Delete : ChangeLogAction.Create, location ?? url.ToString(), Definitions.ContentTypeApplicationOctetStream, "file", url.UriPart ?? string.Empty);
                    }

                    dataContext.Commit();
                    requestEvent.Publish(events);
                    var result = new DataHandlerResultBuilder(dtoFactory.Create(events));
                    return location == null ? result.Build() : result.WithStatusCode(201).WithLocationHeader(httpRequest.Url.RootUrl.Append(location).ToString()).Build();
                }
                catch (Exception e) when (e is ResourceNotFoundException || e is DataModelException)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 404);
                }
                catch (Exception e) when (e is OperationNotAllowedException || e is AccessRightViolationException)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, HandlerResult.StatusMethodNotAllowed);
                }
                finally
                {
                    if (dataContext.Transaction != null)
                    {
                        dataContext.Rollback();
                    }

                    dataContextPool.DisposeContext(dataContext);
                }
            }
        }
    }
}
