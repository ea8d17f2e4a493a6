/*
 * Handles the REST create, read, update and delete requests for XML entities stored in the
 * configuration data model. Each write request follows the same path: it gets a data context from
 * the pool, checks the target collection's access, starts a write transaction, changes the
 * document through the context's document persistence, writes a build change-log entry, commits,
 * then publishes the collected change events and builds the response from them. Any failure is
 * mapped to an HTTP status code, and a finally block rolls back any open transaction and returns
 * the context to the pool. A recursive read returns a map from each collection URI to its entities
 * and sub-collection metadata, taken from the data model's collection tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Selsatia.BaseSystem;
using Selsatia.BaseSystem.Atom;
using Selsatia.BaseSystem.Builder;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.BaseSystem.Helper;
using Selsatia.BaseSystem.Repository;
using Selsatia.BaseSystem.Rest;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.ChangeLog;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.DataContext.Pool;
using Selsatia.Service.Configuration.Data.Undo;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.DataObject.Factory;
using Selsatia.Service.Configuration.Event;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Args.Builder;
using Selsatia.Service.Configuration.Event.Extended;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;
using Selsatia.Service.Configuration.Handler.Result.Builder;
using Selsatia.Service.Configuration.Service.Data;
using Selsatia.Service.Configuration.Service.DataModel;
using Selsatia.Service.Configuration.Xml;
using Selsatia.Service.Configuration.Xml.Entity;
using Selsatia.Service.Configuration.Xml.Parser;
using log4net;
using AssemblerAccess = Selsatia.Service.Configuration.Assembler.Access;
using Selsatia.Service.Configuration.Data;
using XmlEntity = Selsatia.BaseSystem.Data.Document.XmlEntity;

namespace Selsatia.Service.Configuration.Handler.Data
{
    /// <summary>
    /// Implements the handler for the resource based REST-services.
    /// </summary>
    public class DataHandler : IHandler
    {
        #region Fields

        /// <summary>
        /// Resolves a request URI to its data model, whose collection for that URI supplies the
        /// Access and EntityType checks; Delete also removes top-level entities from it.
        /// </summary>
        private readonly IDataModelService dataModelService;
        /// <summary>
        /// Turns event collections, entities and the recursive child map into the DTOs that become
        /// response bodies; some overloads are given the data context, which then stays out of the
        /// pool.
        /// </summary>
        private readonly IDtoFactory dtoFactory;
        /// <summary>
        /// Parses XML content into a document, so that its Name, SubType and Removable values can
        /// be read.
        /// </summary>
        private readonly IDocumentParser documentParser;
        /// <summary>
        /// Gives out one data context per request through Get; each context must go back through
        /// DisposeContext once the handler is done with it.
        /// </summary>
        private readonly IDataContextPool dataContextPool;
        /// <summary>
        /// Makes the per-request event that publishes the collected change events; the handlers
        /// dispose it with a using block.
        /// </summary>
        private readonly IEventFactory<IEventCollection> eventFactory;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof (DataHandler));

        #endregion

        #region Constructor

        /// <summary>
        /// Create an new instance of <see cref="DataHandler"/> with the give  dependencies.
        /// </summary>
        /// <param name="dataModelService">Instance of <see cref="IDataModelService"/></param>
        /// <param name="dataContextPool">Instance of <see cref="IDataContextPool"/></param>
        /// <param name="eventFactory">Instance of <see cref="IEventFactory{T}"/></param>
        /// <param name="dtoFactory">Instance of <see cref="IDtoFactory"/></param>
        /// <param name="documentParser">Instance of <see cref="IDocumentParser"/></param>
        public DataHandler(IDataModelService dataModelService, IDataContextPool dataContextPool,
                           IEventFactory<IEventCollection> eventFactory,
                           IDtoFactory dtoFactory, IDocumentParser documentParser)
        {
            this.dataModelService = dataModelService;
            this.dtoFactory = dtoFactory;
            this.documentParser = documentParser;
            this.dataContextPool = dataContextPool;
            this.eventFactory = eventFactory;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Context identifies the thread in wich the reques will be executed.
        /// </summary>
        public ExecutionContext ExecutionThread
        {
            // Every access returns ForkWorkerThread, so requests handled here run on a forked
            // worker thread.
            get { return ExecutionContext.ForkWorkerThread; }
        }

        /// <summary>
        /// Instance of a request parser implementaion.
        /// </summary>
        public IRequestParser Parser
        {
            // A new DataHandlerRequestParser is created on each access, so no parser state is
            // shared between requests.
            get { return new DataHandlerRequestParser(); }
        }

        #endregion

        #region IDataHandler members

        /// <summary>
        /// Insert the given element into the destionation collection in an new transaction.
        /// </summary>
        /// <param name="httpRequest">The base uri of the http request.</param>
        /// <param name="dataObject">The instance of a data transfer object.</param>
        /// <param name="parameter">Not used yet.</param>
        /// <returns>A <see cref="HandlerResult"/> instance that contains the http result data.</returns>
        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            // Set on every branch below, including the early returns inside the try block, before
            // the finally block runs.
            HandlerResult handlerResult;
            var requestUri = httpRequest.Url.TrimmedBaseUri();

            var valuesSb = new StringBuilder();
            // Joins the query pairs as "key=value;" for the debug log only, so a query a=1, b=2
            // logs as "a=1;b=2;".
            httpRequest.Query.Foreach(kvp => valuesSb.AppendFormat("{0}={1};", kvp.Key, kvp.Value));
            Log.DebugFormat("Create (URI = {0}, Type = {1}, Values = {2}).", requestUri, httpRequest.Query.ContentType,
                            valuesSb);

            var binaryDataObject = dataObject as BinaryDataObject;
            // A body that is missing or not binary is rejected with 400 before any event or data
            // context is created, so there is nothing to clean up.
            if (binaryDataObject == null)
            {
                var errorMsg = string.Format(
                    "Request must contain a body regarding the collection's entity type.({0})",
                    httpRequest.Url);
                Log.Warn(errorMsg);

                handlerResult = new HandlerResult(errorMsg, 400);
            }
            else
            {
                // Disposing the request event at the end of this using block also covers the early
                // returns below.
                using (var requestEvent = eventFactory.GetEvent())
                {
                    var eventStore = new EventCollectionBuilder().Build();

                    // The context is given eventStore, the same collection that is later published
                    // and turned into the response DTO.
                    var dataContext = dataContextPool.Get(httpRequest.Method, requestUri, eventStore);
                    dataContext.UserName = httpRequest.UserName;

                    // Cast to EntityCollection because Access and EntityType are read from it. The
                    // lookup is done outside the try block, so its exceptions are not mapped to
                    // status codes here.
                    var collection = (EntityCollection)dataModelService.Get(requestUri).GetCollection(requestUri.ToString());
                    // Every return inside this try block still runs the finally block, which rolls
                    // back and returns the context to the pool.
                    try
                    {
                        // Read-only is checked here for security reasons.
                        if (collection.Access == Access.Read)
                        {
                            var errorMsg = string.Format("Resource is write protected and cannot be modified.({0})",
                                                         requestUri);
                            Log.Warn(errorMsg);

                            handlerResult = new HandlerResult(errorMsg, 405);
                            return handlerResult;
                        }

                        // Opened before the content-type and atom checks, so a rejection from
                        // those checks ends with the rollback in the finally block.
                        dataContext.BeginTransaction(TransactionType.Write);

                        // Support for type.
                        string type = null;

                        var dokumentPersistence = dataContext.CreateDocumentPersistence();

                        // A prefix match, so a content type with parameters after it, such as a
                        // charset, still passes when a listed value is its prefix.
                        if (!Definitions.ContentTypesApplicationXml.Any(ct => httpRequest.Query.ContentType.StartsWith(ct)))
                        {
                            var errorMsg =
                                string.Format(
                                    "Request content-type must be application main type with an XML sub type.({0})",
                                    httpRequest.Url);
                            Log.Warn(errorMsg);

                            handlerResult = new HandlerResult(errorMsg, 400);
                            return handlerResult;
                        }

                        // The body is read as an Atom entry. Only its Content is stored, and a
                        // missing Content is answered with 400.
                        IAtomEntry atom = new AtomEntryBuilder().WithDocument(binaryDataObject.Content).Build();
                        if (atom.Content == null)
                        {
                            var errorMsg =
                                string.Format("No atom content or no atom content child elements available. ({0})",
                                              httpRequest.Url);
                            Log.Warn(errorMsg);

                            handlerResult = new HandlerResult(errorMsg, 400);
                            return handlerResult;
                        }

                        // Insert returns the stored entity. Its own XML content, not the raw
                        // request content, is parsed next, so the document name and subtype come
                        // from what was persisted.
                        var entity = dokumentPersistence.Insert(requestUri, atom.Content);
                        
                        var doc = documentParser.Parse(((XmlEntity)entity).Content);
                        var entityType = collection.EntityType;
                        var docName = doc.Name;
                        // type stays null for documents that are not typed elements; Delete uses
                        // an empty string in that case instead.
                        var typedElement = doc as ITypedElementDocument;
                        if (typedElement != null)
                        {
                            type = typedElement.SubType;
                        }

                        // entity.Url is relative; it is appended to the request's root URL to get
                        // the absolute URL used for the change log, the event and the Location
                        // header.
                        var absEntityUrl = GetAbsoluteEntityUrl(httpRequest, entity.Url);

                        // Build-eventing.
                        using (var changeLog = dataContext.CreateBuildEventedChangeLog(requestUri.ProjectUrl))
                        {
                            // The context may return no change log, and then no entry is written.
                            // The entry is written before Commit, while the write transaction is
                            // still open.
                            if (changeLog != null)
                            {
                                changeLog.CreateChangeLogEntry(ChangeLogAction.Create, absEntityUrl.TrimBase(),
                                    Definitions.ContentTypeApplicationXml, entityType, docName, null, 
                                    type, null);

                            }
                        }

                        // Events are only built and published after a successful commit. If Commit
                        // throws, control goes to a catch block and nothing is published.
                        dataContext.Commit();

                        // The event carries the new entity's Id, its URL without the base, its
                        // LastModified time and its Version value as the ETag.
                        var args = new EntityChangedEventArgsBuilder().WithAction(entity.Id, absEntityUrl.TrimmedBaseUri(), ChangeAction.Create).WithChangedTime(entity.LastModified).WithEtag(entity.Version.Value);

                        eventStore.Add(args.Build());
                        requestEvent.Publish(eventStore);

                        var builder = new DataHandlerResultBuilder(dtoFactory.Create(eventStore));
                        // Answers 201 with a Location header holding the absolute URL of the new
                        // entity.
                        handlerResult = builder.WithStatusCode(201).WithLocationHeader(absEntityUrl.ToString()).Build();
                    }
                    catch (OperationNotAllowedException ex)
                    {
                        Log.Error(ex.Message);
                        handlerResult = new HandlerResult(ex.Message, 405);

                    }
                    catch (ModelException ex)
                    {
                        Log.Warn(ex.Message);
                        handlerResult = new HandlerResult(ex.Message, 500);

                    }
                    catch (XmlException)
                    {
                        // An XmlException from parsing the body or the stored content is reported
                        // as a generic message with 400; the exception text is not returned.
                        var errorMsg = string.Format("Request body must be XML.({0})", httpRequest.Url);
                        Log.Warn(errorMsg.ToString());

                        handlerResult = new HandlerResult(errorMsg, 400);
                    }
                    catch (ObjectCacheException ex)
                    {


                        Log.Error(ex);
                        // Only the UnsupportedMedia reason becomes 415; every other cache failure
                        // becomes 500.
                        if (ex.Reason == ObjectCacheException.ExceptionReason.UnsupportedMedia)
                        {
                            handlerResult = new HandlerResult(ex.Message, 415);

                        }
                        else
                        {
                            handlerResult = new HandlerResult(ex.Message, 500);
                        }
                    }
                    catch (ResourceNotFoundException ex)
                    {
                        Log.Error(ex);
                        handlerResult = new HandlerResult(ex.Message, 404);
                    }
                    catch (DataContextException ex)
                    {
                        Log.Error(ex);
                        handlerResult = new HandlerResult(ex.Message, 500);
                    }
                    catch (DataModelException ex)
                    {
                        Log.Error(ex);

                        handlerResult = new HandlerResult(ex.Message, 404);
                    }
                    catch (RestUriParserException ex)
                    {
                        Log.Error(ex);

                        handlerResult = new HandlerResult(ex.Message, 400);
                    }
                    finally
                    {
                        // A transaction still open here means the request did not reach Commit,
                        // whether it returned early or threw, so its changes are rolled back
                        // before the context goes back to the pool.
                        if (dataContext.Transaction != null)
                        {
                            dataContext.Rollback();
                        }
                        dataContextPool.DisposeContext(dataContext);
                    }
                }

            }

            return handlerResult;
        }

        /// <summary>
        /// Delete the entity of the given type with the given id in an new transaction.
        /// </summary>
        /// <param name="httpRequest">The base uri of the http request.</param>
        /// <param name="parameter">Not used yet.</param>
        /// <returns>A <see cref="HandlerResult"/> instance that contains the http result data.</returns>
        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            // Set on every path, including the early returns, and returned after the finally block
            // has given the context back.
            HandlerResult result;

            using (var requestEvent = eventFactory.GetEvent())
            {
                var eventStore = new EventCollectionBuilder().Build();
                // Unlike Create, the URI is trimmed and the context taken before any logging or
                // validation, so every rejection below still returns the context to the pool.
                var requestUri = httpRequest.Url.TrimmedBaseUri();
                var dataContext = dataContextPool.Get(httpRequest.Method, requestUri, eventStore);
                dataContext.UserName = httpRequest.UserName;
                // Despite its name, this local holds the EntityCollection for the URI and hides
                // the field of the same name; the field is reached through this. below.
                var dataModelService =
                    (EntityCollection)
                    this.dataModelService.Get(requestUri).GetCollection(requestUri.ToString());
                dataContext.UserName = httpRequest.UserName;
                try
                {
                    var valuesSb = new StringBuilder();
                    httpRequest.Query.Foreach(kvp => valuesSb.AppendFormat("{0}={1};", kvp.Key, kvp.Value));
                    Log.DebugFormat("Delete (URI = {0}, Values = {1}).", requestUri, valuesSb);

                    // Check if resource level content is accessed.
                    if (httpRequest.Url.Type == RestUriParser.ResourceType.Collection)
                    {
                        var errorMsg = string.Format("Only single entities can be deleted! Use URI that references an entity.");
                        Log.Warn(errorMsg);
                        result = new HandlerResult(errorMsg, 405);
                        return result;
                    }

                    // Read-only is checked here for security reasons.
                    if (dataModelService.Access == Access.Read)
                    {
                        var errorMsg = string.Format("Resource is write protected and cannot be modified.({0})",
                                                     requestUri);
                        Log.Warn(errorMsg);
                        result = new HandlerResult(errorMsg, 405);
                        return result;
                    }

                    var documentPersistence = dataContext.CreateDocumentPersistence();
                    // The entity decides the branch: an XmlEntity is deleted as a document, an
                    // UndoLogEntry is removed from the undo stack, and anything else, including
                    // null, gives 404.
                    var entity = documentPersistence.GetEntity(requestUri);

                    var xmlEntity = entity as XmlEntity;
                    if (xmlEntity != null)
                    {
                        var doc = documentParser.Parse(xmlEntity.Content);
                        // Only user group documents can refuse removal, by having Removable set to
                        // false; any other document type may be deleted.
                        if (IsRemovingDenied(doc))
                        {
                            var errorMsg = string.Format("Unremovable entity cannot be deleted.({0})",
                                                         requestUri);
                            Log.Warn(errorMsg);
                            result = new HandlerResult(errorMsg, 405);
                            return result;
                        }

                        // eventStore is passed in so the deletion's events are collected with the
                        // others published below.
                        documentPersistence.Delete(requestUri, eventStore);
                        
                        // An entity without a parent is also removed from the data model service
                        // by its Id, so later lookups no longer find it.
                        if (entity.ParentId == null)
                        {
                            this.dataModelService.Remove(entity.Id.Value);
                        }


                        // Build-eventing.
                        using (var changeLog = dataContext.CreateBuildEventedChangeLog(requestUri.ProjectUrl))
                        {
                            if (changeLog != null)
                            {
                                // Uses the document parsed before deletion, since the entity no
                                // longer exists in persistence at this point.
                                var type = GetSubTypeWhenDocumentIsTypedElement(doc);

                                changeLog.CreateChangeLogEntry(ChangeLogAction.Delete, httpRequest.Url.TrimBase(),
                                    Definitions.ContentTypeApplicationXml, dataModelService.EntityType, doc.Name, null, 
                                    type, null);

                            }
                        }

                        // Get response after deletion.
                        requestEvent.Publish(eventStore);

                        var builder = new DataHandlerResultBuilder(dtoFactory.Create(eventStore));
                        result = builder.WithStatusCode(200).Build();
                        return result;
                    }

                    
                    // First check if id is a undo-log entry id, then delete and finaly return elese-case!
                    if (entity is UndoLogEntry)
                    {
                        // Undo log entries are deleted straight from the undo stack repository and
                        // not through document persistence, and their change time is the current
                        // local time.
                        var undoEntry = entity as UndoLogEntry;

                        dataContext.UndoStack.Repository.Delete(undoEntry.Id);

                        var args = new EntityChangedEventArgsBuilder().WithAction(undoEntry.Id, RestUri.FromUri(undoEntry.Url), ChangeAction.Delete).WithChangedTime(DateTime.Now);

                        eventStore.AddItem(args.Build());

                        var builder = new DataHandlerResultBuilder(dtoFactory.Create(eventStore));
                        result = builder.WithStatusCode(200).Build();
                    }
                    else
                    {
                        // Reached when GetEntity returned null or an entity of any other kind.
                        result = new HandlerResult(string.Format("Entity with url '{0} does not exist!'", requestUri), 404);
                    }
                }
                catch (ResourceNotFoundException ex)
                {
                    // The message is logged at warning level, and the response carries the request
                    // URL with the exception text and status 404.
                    Log.Warn("Primary key does not exist. No deletion required.");
                    result = new HandlerResult("Delete of " + httpRequest.Url + " failed: " + ex.Message, 404);
                }
                catch (DataContextException ex)
                {
                    Log.Error(ex);
                    result = new HandlerResult(ex.Message, 500);
                }
                catch (DataModelException ex)
                {
                    Log.Error(ex);

                    result = new HandlerResult(ex.Message, 404);
                }
                catch (XmlObjectCacheException ex)
                {
                    switch (ex.Reason)
                    {
                        case ObjectCacheException.ExceptionReason.ElementNotFound:
                            Log.Warn("Primary key does not exist. No deletion required.");
                            result = new HandlerResult("Delete of " + httpRequest.Url + " failed: " + ex.Message, 404);

                            break;
                        case ObjectCacheException.ExceptionReason.UnsupportedMedia:
                            Log.Error(ex);

                            result = new HandlerResult(ex.Message, 415);
                            break;
                        default:
                            Log.Error(ex);
                            result = new HandlerResult(ex.Message, 500);
                            break;
                    }
                }
                catch (ObjectCacheException ex)
                {
                    Log.Error(ex);
                    result = new HandlerResult(ex.Message, 500);
                }
                catch (RestUriParserException ex)
                {
                    Log.Error(ex);

                    result = new HandlerResult(ex.Message, 400);
                }
                finally
                {
                    // Rolls back whenever the context still reports a transaction, then returns
                    // the context to the pool on every path inside the request event's using
                    // block.
                    if (dataContext.Transaction != null)
                    {
                        dataContext.Rollback();
                    }
                    dataContextPool.DisposeContext(dataContext);
                }
            }

            return result;
        }
        /// <summary>
        /// Read the singel entity or the whole collection for the given url.
        /// </summary>
        /// <param name="httpRequest">The base uri of the http request.</param>
        /// <param name="parameter">Not used yet.</param>
        /// <returns>A <see cref="HandlerResult"/> instance that contains the http result data.</returns>
        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            HandlerResult handlerResult;
            // Tracks whether the context has been handed to a DTO. Once it is true the finally
            // block leaves the context out of the pool, because the DTO now owns it.
            var hasTerminatedContext = false;
            // A DataHandlerRequestParameter can replace the request URL and ask for a recursive
            // read; any other parameter type is ignored.
            var handlerParameter = parameter as DataHandlerRequestParameter;

            var requestUri = handlerParameter != null ? handlerParameter.Url : httpRequest.Url;

            // No event collection is passed because reads publish no change events, and no
            // transaction is opened.
            var dataContext = dataContextPool.Get(httpRequest.Method, requestUri.TrimmedBaseUri(), null);
            dataContext.UserName = httpRequest.UserName;
            try
            {
                var valuesSb = new StringBuilder();
                httpRequest.Query.Foreach(kvp => valuesSb.AppendFormat("{0}={1};", kvp.Key, kvp.Value));
                Log.DebugFormat("Read (URI = {0}, Values = {1}).", requestUri.TrimBase(), valuesSb);

                var documentPersistence = dataContext.CreateDocumentPersistence();
                // Three cases: a recursive read of the whole subtree, a single element, or a flat
                // collection listing.
                if (handlerParameter != null && handlerParameter.Recursive)
                {
                    if (documentPersistence == null)
                    {
                        // The early return still runs the finally block, and because
                        // hasTerminatedContext is false the context goes back to the pool.
                        return new HandlerResult(404);
                    }

                    var dtoResult = dtoFactory.Create(Children(handlerParameter.Url, documentPersistence), dataContext);

                    // Set only once the DTO holds the context. If building the map throws, or for
                    // the 404 above, finally still returns the context to the pool.
                    hasTerminatedContext = true;
                    handlerResult = new DataHandlerResultBuilder(dtoResult).WithStatusCode(200).Build();
                }
                else if (requestUri.Type == RestUriParser.ResourceType.Element)
                {
                    // An element DTO is built from the entity alone without the context, so the
                    // finally block returns the context to the pool.
                    var entity = documentPersistence.GetEntity(requestUri);
                    if (entity == null)
                    {
                        return new HandlerResult(404);
                    }

                    var dtoResult = dtoFactory.Create(entity, requestUri);
                    handlerResult = new DataHandlerResultBuilder(dtoResult).WithStatusCode(200).Build();
                }
                else
                {
                    // ToList reads the whole collection now. The DTO is then given the data
                    // context and keeps it, so the flag is set and the finally block does not
                    // dispose it.
                    var entities = documentPersistence.GetCollection(requestUri).ToList();

                    hasTerminatedContext = true;

                    var dtoResult = dtoFactory.Create(entities, requestUri, dataContext);
                        handlerResult = new DataHandlerResultBuilder(dtoResult)
                            .WithStatusCode(200).Build();
                }
            }
            catch (ObjectCacheException ex)
            {
                Log.Error(ex);
                handlerResult = new HandlerResult(ex.Message, 500);
            }
            catch (ResourceNotFoundException ex)
            {
                Log.Error(ex);
                handlerResult = new HandlerResult(ex.Message, 404);
            }
            catch (DataContextException ex)
            {
                Log.Error(ex);
                handlerResult = new HandlerResult(ex.Message, 500);
            }
            catch (DataModelException ex)
            {
                Log.Error(ex);
                handlerResult = new HandlerResult(ex.Message, 404);
            }
            catch (RestUriParserException ex)
            {
                Log.Error(ex);
                handlerResult = new HandlerResult(ex.Message, 400);
            }
            finally
            {
                // The context goes back to the pool only when no DTO has taken it over; otherwise
                // whoever owns the DTO is responsible for it.
                if (!hasTerminatedContext)
                {
                    dataContextPool.DisposeContext(dataContext);
                }
            }

            return handlerResult;
        }

        /// <summary>
        /// Update the given element into the destionation collection in an new transaction.
        /// </summary>
        /// <param name="httpRequest">The base uri of the http request.</param>
        /// <param name="parameter">Not used yet.</param>
        /// <returns>A <see cref="HandlerResult"/> instance that contains the http result data.</returns>
        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            HandlerResult handlerResult;
            // Update checks that the URI is an element before anything else, so collection URIs
            // are rejected with 405 before any event or context is created.
            var requestUri = httpRequest.Url.TrimmedBaseUri();

            var valuesSb = new StringBuilder();
            httpRequest.Query.Foreach(kvp => valuesSb.AppendFormat("{0}={1};", kvp.Key, kvp.Value));
            Log.DebugFormat("Update (URI = {0}, Type = {1}, Values = {2}).", requestUri, httpRequest.Query.ContentType,
                            valuesSb);

            if (requestUri.Type != RestUriParser.ResourceType.Element)
            {
                var errorMsg =
                    string.Format("Uri must address an element/entity. Uri addresses a read-only resource. ({0})",
                                  requestUri);
                Log.Warn(errorMsg);

                handlerResult = new HandlerResult(errorMsg, 405);
            }
            else
            {
                using (var requestEvent = eventFactory.GetEvent())
                {
                    var eventCollection = new EventCollectionBuilder().Build();
                    // Starts as null so the finally block can tell whether the pool handed out a
                    // context before an exception, such as one from the collection lookup.
                    IDataContext dataContext = null;

                    try
                    {
                        var collection =
                            (EntityCollection)
                            this.dataModelService.Get(requestUri).GetCollection(requestUri.ToString());
                        dataContext = dataContextPool.Get(httpRequest.Method, requestUri, eventCollection);
                        dataContext.UserName = httpRequest.UserName;

                        // Support for type.
                        string type = null;

                        // Read-only is checked here for security reasons.
                        if (collection.Access == Access.Read)
                        {
                            var errorMsg = string.Format("Resource is write protected and cannot be modified.({0})",
                                                         requestUri);
                            Log.Warn(errorMsg);

                            handlerResult = new HandlerResult(errorMsg, 405);
                            return handlerResult;
                        }

                        // Unlike Create, the body is checked only after the context is taken, so
                        // this rejection also goes through the finally block.
                        var binaryDataObject = dataObject as BinaryDataObject;
                        if (binaryDataObject == null)
                        {
                            var errorMsg = string.Format("Request must contain a body regarding the collection's entity type.({0})", requestUri);
                            Log.Warn(errorMsg);

                            handlerResult = new HandlerResult(errorMsg, 400);
                            return handlerResult;
                        }

                        // The transaction opens after the access and body checks but before the
                        // content-type and atom checks, which therefore end in the rollback.
                        dataContext.BeginTransaction(TransactionType.Write);
                        var dokumentPersistence = dataContext.CreateDocumentPersistence();

                        if (!Definitions.ContentTypesApplicationXml.Any(ct => httpRequest.Query.ContentType.StartsWith(ct)))
                        {
                            var errorMsg =
                                string.Format(
                                    "Request content-type must be application main type with an XML sub type.({0})",
                                    requestUri);
                            Log.Warn(errorMsg);

                            handlerResult = new HandlerResult(errorMsg, 400);
                            return handlerResult;
                        }

                        IAtomEntry atom = new AtomEntryBuilder().WithDocument(binaryDataObject.Content).Build();
                        if (atom.Content == null)
                        {
                            var errorMessage = "No atom content or no atom content child elements available";
                            Log.Error(errorMessage);

                            handlerResult = new HandlerResult(errorMessage, 400);
                            return handlerResult;
                        }

                        // Only XML entities can be updated; a missing entity or one of any other
                        // kind is answered with 404.
                        var entity = dokumentPersistence.GetEntity(requestUri);

                        var xmlEntity = entity as XmlEntity;
                        if (xmlEntity == null)
                        {
                            handlerResult = new HandlerResult(string.Format("Entity with url '{0}' does not exist!", requestUri), 404);
                            return handlerResult;
                        }

                        // Build diff for build-eventing.
                        var oldContentXml = XElement.Parse(xmlEntity.Content);
                        var comparer = new XmlNodeComparer(oldContentXml);
                        var removes = comparer.CompareTo(atom.Content).ToList();
                        var changes = comparer.ChangedNodes();

                        var entityUpdated = dokumentPersistence.Update(requestUri, atom.Content);

                        // The name and subtype come from the new request content, not from the
                        // stored entity as in Create, so a renamed document is logged under its
                        // new name.
                        var doc = documentParser.Parse(atom.Content);
                        var docName = doc.Name;

                        // The check is on the concrete TypedElementDocument type, and type stays
                        // null for all other documents.
                        if (doc is TypedElementDocument)
                        {
                            type = ((ITypedElementDocument)doc).SubType;                        
                        }
                        
                        // Build-eventing.
                        using (var changeLog = dataContext.CreateBuildEventedChangeLog(requestUri.ProjectUrl))
                        {
                            if (changeLog != null)
                            {
                                // A null EntityType is logged as an empty string; the entry is
                                // written before Commit.
                                changeLog.CreateChangeLogEntry(ChangeLogAction.Update, requestUri.ToString(),
                                    Definitions.ContentTypeApplicationXml, collection.EntityType ?? string.Empty, 
                                    docName, removes, 
                                    type, changes);
                            }
                        }

                        dataContext.Commit();

                        // The event uses the trimmed request URI, the updated entity's Id and
                        // LastModified time, and its Version value as the ETag; it is published
                        // only after Commit has succeeded.
                        var args = new EntityChangedEventArgsBuilder().WithAction(entityUpdated.Id, requestUri, ChangeAction.Update).WithChangedTime(entityUpdated.LastModified).WithEtag(entityUpdated.Version.Value);

                        eventCollection.Add(args.Build());
                        requestEvent.Publish(eventCollection);

                        var builder = new DataHandlerResultBuilder(dtoFactory.Create(eventCollection));
                        handlerResult = builder.WithStatusCode(200).Build();
                    }
                    catch (ModelException ex)
                    {
                        Log.Warn(ex.Message);
                        handlerResult = new HandlerResult(ex.Message, 500);
                    }
                    catch (XmlException)
                    {
                        var errorMsg = string.Format("Request body must be XML.({0})", httpRequest.Url);

                        Log.Warn(errorMsg);
                        handlerResult = new HandlerResult(errorMsg, 400);
                    }
                    catch (ObjectCacheException ex)
                    {
                        Log.Error(ex);

                        if (ex.Reason == ObjectCacheException.ExceptionReason.UnsupportedMedia)
                        {
                            handlerResult = new HandlerResult(ex.Message, 415);

                        } else
                        {
                            handlerResult = new HandlerResult(ex.Message, 500);
                        }
                    }
                    catch (ResourceNotFoundException ex)
                    {
                        Log.Error(ex);
                        handlerResult = new HandlerResult(ex.Message, 404);
                    }
                    catch (DataContextException ex)
                    {
                        Log.Error(ex);
                        handlerResult = new HandlerResult(ex.Message, 500);
                    }
                    catch (DataModelException ex)
                    {
                        Log.Error(ex);
                        handlerResult = new HandlerResult(ex.Message, 404);
                    }
                    catch (RestUriParserException ex)
                    {
                        Log.Error(ex);
                        handlerResult = new HandlerResult(ex.Message, 400);
                    }
                    finally
                    {
                        // The context may still be null if the collection lookup or pool.Get
                        // threw; otherwise any open transaction is rolled back and the context
                        // goes back to the pool.
                        if (dataContext != null)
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

            return handlerResult;
        }

        #endregion

        #region Private members

        private static RestUri GetAbsoluteEntityUrl(IHttpRequest request, Uri entityUrl)
        {
            // Appends the entity's URL text to the request's root URL; both Create and its
            // change-log entry use the result.
            return request.Url.RootUrl.Append(entityUrl.ToString());
        }

        private static string GetSubTypeWhenDocumentIsTypedElement(IDocument xmlDocument)
        {
            var typedElement = xmlDocument as ITypedElementDocument;
            // Returns an empty string, not null, for documents that are not typed elements.
            var type = typedElement == null ? string.Empty : typedElement.SubType;

            return type;
        }

        private static bool IsRemovingDenied(IDocument document)
        {
            var userGroupDocument = document as IUserGroupDocument;

            // True only for a user group document marked as not removable; all other documents may
            // be removed.
            return userGroupDocument != null && !userGroupDocument.Removable;
        }

        private static IEnumerable<KeyValuePair<string, IList<Tuple<string, AssemblerAccess>>>> GetChildUriParts(ICollection parent)
        {
            // A null Children list is treated as empty, so leaf collections still yield a pair
            // with an empty list.
            var children = parent.Children;
            // The undo stack collection is left out here, so neither it nor anything below it
            // appears in the recursive result.
            var childCollections = children == null ? new List<IEntityCollection>() : children.OfType<IEntityCollection>().Where(c => !c.Uid.Equals(Definitions.UndoStackCollectionUid)).ToList();

            // Walks the tree depth first, parent first: each collection yields its Uid paired with
            // the UriPart and converted access of its direct child collections, then recurses into
            // them. For root R with children A and B, where A has child C, the order is (R,[A,B]),
            // (A,[C]), (C,[]), (B,[]).
            yield return new KeyValuePair<string, IList<Tuple<string, AssemblerAccess>>>(parent.Uid, childCollections.Select(c => new Tuple<string, AssemblerAccess>(c.UriPart, AtomDtoFactory.Convert(c.Access))).ToList());

            foreach (var childCollection in childCollections)
            {
                var childUriParts = GetChildUriParts(childCollection);
                foreach (var childUriPart in childUriParts)
                {
                    yield return childUriPart;
                }
            }
        }

        private static void CreateEntryIfNotExists(IDictionary<Uri, CollectionData> dictionary, Uri collectionUri)
        {
            // Adds an empty CollectionData the first time a URI is seen, so the indexer writes
            // that follow never meet a missing key and earlier data for the same URI is kept.
            if (!dictionary.ContainsKey(collectionUri))
            {
                dictionary.Add(collectionUri, new CollectionData());
            }
        }

        /// <summary>
        /// Builds the recursive read result: for each child entity below url, it records the entity
        /// under its own collection URI and adds an entry for each sub-collection of that entity,
        /// holding its URN and access.
        /// </summary>
        private IDictionary<Uri, CollectionData> Children(RestUri url, IDocumentPersistence entityPersistence)
        {
            // The whole collection tree below url is flattened once into a list, which is then
            // searched by collection Uid for each child.
            var childUriParts = GetChildUriParts(dataModelService.Get(url).GetCollection(url.TrimBase())).ToList();

            IDictionary<Uri, CollectionData> dictionary = new Dictionary<Uri, CollectionData>();

            var baseUri = url.RootUrl.ToString();
            foreach (var child in entityPersistence.GetChildren(url).OfType<IDomainEntity>())
            {
                // Concatenates the root URL text with the entity's Url. Each child URL must
                // contain a '$' with at least one character before it; otherwise the Substring
                // below throws.
                var childUri = new Uri(baseUri + child.Url, UriKind.Absolute);
                var idPosition = childUri.OriginalString.LastIndexOf('$');

                // Cuts away the '$' and the character in front of it to get the entity's
                // collection URI, and keeps the part after '$' as the id fragment. A URL ending in
                // ".../items/$42" gives ".../items" and "42".
                var childXmlUri = new Uri(childUri.OriginalString.Substring(0, idPosition - 1), UriKind.Absolute);
                var childIdFragment = childUri.OriginalString.Substring(idPosition + 1);

                // Children whose collection Uid is not in the flattened tree, such as undo stack
                // entries, get a default pair with a null Value and are skipped.
                var parentIndex = childUriParts.FirstOrDefault(c => c.Key.Equals(child.CollectionUid));
                if (parentIndex.Value != null)
                {
                    foreach (var collectionUriPart in parentIndex.Value)
                    {
                        // Each sub-collection of the child gets its own entry, for example
                        // ".../items/$42/parts" with URN "42:parts" and that collection's
                        // converted access.
                        var collectionUri = new Uri(childUri + "/" + collectionUriPart.Item1, UriKind.Absolute);

                        CreateEntryIfNotExists(dictionary, collectionUri);
                        dictionary[collectionUri].CollectionUrn = childIdFragment + ":" + collectionUriPart.Item1;
                        dictionary[collectionUri].Access = collectionUriPart.Item2;
                    }

                    CreateEntryIfNotExists(dictionary, childXmlUri);

                    // The same collection URI can be reached by many children, so their entities
                    // build up in one shared entry.
                    dictionary[childXmlUri].Entities.Add(child);
                }
            }

            return dictionary;
        }
        #endregion
    }
}
