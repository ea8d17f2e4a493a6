/*
 * Serves REST create, read, update and delete requests for XML entities kept in data-model
 * collections, and maps failures to HTTP status codes. Each write borrows a per-request data
 * context from the pool, keyed by method and base-trimmed URI, and hands it an event collection
 * that is built empty. It changes the document persistence, writes a change-log entry when the
 * context supplies a logger, and commits where the method opened a transaction. It then publishes
 * the collected events and builds the response data objects from them. A finally block rolls back
 * any transaction the context still reports and returns the context to the pool. Reads use no
 * events or transaction, and a successful collection read leaves its context undisposed.
 */
using System;
using System.Web;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Web.Hosting;
using System.Xml.Serialization;
using Selsatia.BaseSystem.Url;
using Selsatia.BaseSystem.Atom;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Builder;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.BaseSystem.Repository;
using Selsatia.BaseSystem.Rest;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.Service.Configuration.ChangeLog;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Data;
using Selsatia.Service.Configuration.Event.Args.Builder;
using Selsatia.Service.Configuration.Handler.Result;
using Selsatia.Service.Configuration.Handler.Result.Builder;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Event.Args.Extensions;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Xml;
using Selsatia.Service.Configuration.Xml.Entity;

namespace Selsatia.Service.Configuration.Handler
{
    #region

    using Selsatia.Service.Configuration.Data.DataContext.Pool;
    using Selsatia.Service.Configuration.DataObject.Factory;
    using Selsatia.Service.Configuration.Event.Args;
    using Selsatia.Service.Configuration.Event.Extended;
    using Selsatia.Service.Configuration.Handler.Request;
    using Selsatia.Service.Configuration.Service.DataModel;
    using Selsatia.Service.Configuration.Service.Data;
    using Selsatia.Service.Configuration.Xml.Entity;
    using Selsatia.Service.Configuration.Xml.Parser;
    using log4net;

    #endregion

    /// <summary>
    /// Holds no per-request state of its own. Every request gets its own data context, event and
    /// event collection from the injected pool and factories.
    /// </summary>
    public class DataHandler : IHandler
    {
        #region Static Fields

        private static readonly ILog Log = LogManager.GetLogger(typeof(DataHandler));

        #endregion

        #region Fields

        /// <summary>
        /// Resolves a trimmed URI to its data model. The collection found there supplies the entity
        /// type for change logs and, in Delete and Update, the access mode.
        /// </summary>
        private readonly IDataModelService dataModelService;

        /// <summary>
        /// Builds response data objects from an event collection, from a single entity, or from a
        /// collection read together with its data context.
        /// </summary>
        private readonly IDtoFactory dtoFactory;

        /// <summary>
        /// Turns XML content into a document object, whose name, subtype and Removable flag feed
        /// change logs and the delete guard.
        /// </summary>
        private readonly IDocumentParser documentParser;

        /// <summary>
        /// Hands out data contexts per request. Each Get here is paired with DisposeContext in a
        /// finally, except after a successful collection read.
        /// </summary>
        private readonly IDataContextPool dataContextPool;

        /// <summary>
        /// Produces the disposable event through which each write publishes its event collection
        /// after the change is done.
        /// </summary>
        private readonly IEventFactory<IEventCollection> eventFactory;

        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the services and checks none of them, so a null dependency fails only when a
        /// request first uses it.
        /// </summary>
        public DataHandler(IDataModelService dataModelService, IDataContextPool dataContextPool, IEventFactory<IEventCollection> eventFactory, IDtoFactory dtoFactory, IDocumentParser documentParser)
        {
            this.dataModelService = dataModelService;
            this.dtoFactory = dtoFactory;
            this.documentParser = documentParser;
            this.dataContextPool = dataContextPool;
            this.eventFactory = eventFactory;
        }

        #endregion
        #region IHandler Members
        public ExecutionContext ExecutionThread { get { return ExecutionContext.ForkWorkerThread; } }
        public IRequestParser Parser { get { return null; } }

        /// <summary>
        /// Creates an entity in the collection addressed by the URI, from an Atom entry in the
        /// body. The body must be a BinaryDataObject and the content type must start with one of
        /// the listed XML types. The entry's content is inserted and change-logged, the transaction
        /// is committed, and a Create event is published. The reply is 201 with a Location header
        /// holding the absolute URL of the new entity, or an error status chosen by the catch
        /// clauses.
        /// </summary>
        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            #region entry checks

            // filter the query for better readability
            var sb = new StringBuilder();
            // The query is flattened only for the debug line, as "key=value;" pairs. For example,
            // keys a=1 and b=2 give "a=1;b=2;".
            httpRequest.Query.Foreach(
                kvp => sb.AppendFormat("{0}={1};", kvp.Key, kvp.Value));

            // The base-trimmed URI is the key for the pool, the data-model lookup and the insert
            // below.
            var currentUri = httpRequest.Url.TrimBase();

            Log.DebugFormat(
                "Create (URI = {0}, Type = {1}, Values = {2}).", currentUri, httpRequest.Query.ContentType, sb);

            // The body check runs before any event or context is taken, so a request without a
            // body returns 400 without touching the pool.
            var binaryDataObject = (dataObject as BinaryDataObject);
            if (binaryDataObject == null)
            {
                var error = string.Format("Request must contain a body regarding the collection's entity type.({0})", httpRequest.Url);
                Log.Warn(error);

                return new HandlerResult(error, 400);
            }

            #endregion

            // The event is disposed when this block ends, which is after the finally below has
            // returned the context.
            using (var currentEvent = eventFactory.GetEvent())
            {
                var eventCollection = new EventCollectionBuilder().Build();
                // The context receives the same collection that is published later, so anything it
                // records there goes out together with the Create event.
                var currentContext = dataContextPool.Get(httpRequest.Method, currentUri, eventCollection);
                currentContext.UserName = httpRequest.UserName;
                // The cast requires the collection at this URI to be an EntityCollection. Its
                // EntityType is written into the change log.
                var entity = (EntityCollection)this.dataModelService.Get(currentUri).GetCollection(currentUri.ToString());

                try
                {
                    // Every return after this point that comes before Commit, including the 400
                    // replies below, reaches the finally, which then rolls the write back.
                    currentContext.BeginTransaction(TransactionType.Write);

                    string subType = null;

                    var document = currentContext.CreateDocumentPersistence();
                    // StartsWith lets a content type that carries trailing parameters still match
                    // a listed XML type. Any other type is rejected with 400 inside the open
                    // transaction.
                    if (!Definitions.ContentTypesApplicationXml.Any(ct => httpRequest.Query.ContentType.StartsWith(ct)))
                    {
                        var error = string.Format("Request content-type must be application main type with an XML sub type.({0})", httpRequest.Url);
                        Log.Warn(error);
                        return new HandlerResult(error, 400);
                    }

                    #region extract atom entry from request body
                    var atomEntry = new AtomEntryBuilder()
                        .WithDocument(binaryDataObject.Content)
                        .Build();

                    // Content is the payload of the Atom entry. Without it there is nothing to
                    // insert, so the request ends with 400.
                    if (atomEntry.Content == null)
                    {
                        var error = string.Format("No atom content or no atom content child elements available. ({0})", httpRequest.Url);
                        Log.Warn(error);
                        return new HandlerResult(error, 400);
                    }
                    #endregion

                    // The stored entity returned here supplies the Url, Id, LastModified and
                    // Version used for the Location header, the change log and the event.
                    var createdEntity = document.Insert(currentUri, atomEntry.Content);
                    // The stored content is parsed, not the request body, so the logged name and
                    // subtype describe what was actually persisted.
                    var xmlDocument = this.documentParser.Parse(((XmlEntity) createdEntity).Content);

                    var entityType = entity.EntityType;
                    var name = xmlDocument.Name;
                    var typedDoc = xmlDocument as ITypedElementDocument;

                    // For an untyped document subType stays null here, whereas Delete logs an
                    // empty string in the same case.
                    if (typedDoc != null)
                    {
                        subType = typedDoc.SubType;
                    }

                    // The entity's Url is relative and is appended to the request's root URL.
                    // TrimBase turns the result back into a relative form for the change log and
                    // the event.
                    var createdEntityUrl = GetAbsoluteEntityUrl(httpRequest, createdEntity.Url);

                    // The logger exists only if the context builds one for the project. It is
                    // created and disposed before Commit, so the log entry is written inside the
                    // write transaction.
                    using (var logger = currentContext.CreateBuildEventedChangeLog(currentUri.ProjectUrl))
                    {
                        if (logger != null)
                        {
                            logger.CreateChangeLogEntry(ChangeLogAction.Create, createdEntityUrl.TrimBase().ToString(), Definitions.ContentTypeApplicationXml, entityType, name, null, subType, null);
                        }
                    }

                    // everything is ok. the client's sees only the 201 created and is then redirected to the created entity.
                    currentContext.Commit();

                    // Built after Commit, so the event describes persisted state. The Etag reads
                    // Version.Value, which requires the stored entity to carry a version.
                    var changedArgs = new EntityChangedEventArgsBuilder()
                        .WithAction(createdEntity.Id, createdEntityUrl.TrimBase(), ChangeAction.Create)
                        .WithChangedTime(createdEntity.LastModified)
                        .WithEtag(createdEntity.Version.Value);

                    // The Create event is appended after anything the context has already put into
                    // the same collection.
                    eventCollection.Add(changedArgs.Build());

                    // create and publish event
                    currentEvent.Publish(eventCollection);
                    // The response body comes from the published events rather than from the
                    // entity itself.
                    var dataObjects = new DataHandlerResultBuilder(this.dtoFactory.Create(eventCollection));
                    return dataObjects.WithStatusCode(201)
                        .WithLocationHeader(createdEntityUrl.ToString())
                        .Build();
                }
                catch (OperationNotAllowedException e) // You cannot do that
                {
                    // Status codes by exception: not allowed 405, model 500, XML 400, cache 415 on
                    // an XML mismatch and otherwise 500, not found 404, data context 500, data
                    // model 404, URI parse 400.
                    Log.Error(e.Message);
                    return new HandlerResult(e.Message, 405);
                }
                catch (ModelException e) // compare your entity with the schema first
                {
                    Log.Warn(e.Message);
                    return new HandlerResult(e.Message, 500);
                }
                catch (XmlException) // body is not a xml object
                {
                    var error = string.Format("Request body must be XML.({0})", httpRequest.Url);
                    Log.Warn(error);
                    return new HandlerResult(error, 400);
                }
                catch (ObjectCacheException e)
                {
                    Log.Error(e);
                    // An XML mismatch in the cache is reported as 415 Unsupported Media Type.
                    // Every other cache reason becomes 500.
                    if (e.Reason == ObjectCacheException.ExceptionReason.XmlMismatch)
                    {
                        return new HandlerResult(e.Message, 415);
                    }

                    return new HandlerResult(e.Message, 500);
                }
                catch (ResourceNotFoundException e) // collection not found in data model
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 404);
                }
                catch (DataContextException e)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 500);
                }
                catch (DataModelException e)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 404);
                }
                catch (RestUriParserException e)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 400);
                }
                finally
                {
                    // This covers every path after the transaction began, including the early 400
                    // returns. Rollback runs only while the context still reports a transaction.
                    if (currentContext.Transaction.HasValue)
                    {
                        currentContext.Rollback();
                    }

                    // The context was taken before the try, so it is returned to the pool on every
                    // exit from the try, successful or not.
                    this.dataContextPool.DisposeContext(currentContext);
                }
            }
        }

        #region Delete

        /// <summary>
        /// Deletes one entity. Collection URIs and collections with Access.Read are refused with
        /// 405, and so are user-group documents marked not removable. Deletion events go into the
        /// collection passed to document.Delete, and those events are published and returned with
        /// 200. A missing entity gives 404. Unlike Create and Update, this method neither begins
        /// nor commits a transaction itself, and the finally rolls back only if the context reports
        /// one.
        /// </summary>
        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            using (var currentEvent = eventFactory.GetEvent())
            {
                var eventCollection = new EventCollectionBuilder().Build();
                var currentUri = httpRequest.Url.TrimBase();

                var currentContext = this.dataContextPool.Get(httpRequest.Method, currentUri, eventCollection);
                currentContext.UserName = httpRequest.UserName;
                // The collection definition supplies Access for the write guard and EntityType for
                // the change log.
                var entity = (EntityCollection)this.dataModelService.Get(currentUri).GetCollection(currentUri.ToString());
                currentContext.UserName = httpRequest.UserName;
                try
                {
                    var sb = new StringBuilder();
                    httpRequest.Query.Foreach(
                        kvp => sb.AppendFormat("{0}={1};", kvp.Key, kvp.Value));

                    Log.DebugFormat("Delete (URI = {0}, Values = {1}).", currentUri, sb);

                    // The resource type is checked before any persistence access, so a collection
                    // URI never reaches GetEntity.
                    if (httpRequest.Url.Type == RestUriParser.ResourceType.Collection)
                    {
                        var message = string.Format("Only single entities can be deleted! Use URI that references an entity.");
                        Log.Warn(message);

                        return new HandlerResult(message, 405); // 405 : Not Allowed
                    }

                    // A read-only collection refuses deletion, just as Update refuses
                    // modification.
                    if (entity.Access == Access.Read)
                    {
                        var error = string.Format("Resource is write protected and cannot be modified.({0})", currentUri);
                        Log.Warn(error);
                        return new HandlerResult(error, 405);
                    }

                    var document = currentContext.CreateDocumentPersistence();

                    // only load document if we have project and user collections.
                    // else the entity has been already deleted in a previous call (e.g. EntityDeleteEvents.SendUserEvent)
                    var xmlEntity = document.GetEntity(currentUri) as XmlEntity;
                    
                    if (xmlEntity != null)
                    {
                        // removing denied for certain documents e.g. last admin of admin user group
                        var xmlDoc = this.documentParser.Parse(xmlEntity.Content);
                        // Only user-group documents whose Removable flag is false are refused.
                        // Every other document type passes this check.
                        if (IsRemovingDenied(xmlDoc))
                        {
                            var error = string.Format("Unremovable entity cannot be deleted.({0})", currentUri);
                            Log.Warn(error);
                            return new HandlerResult(error, 405);
                        }

                        // do delete
                        document.Delete(currentUri, eventCollection);

                        // The name and subtype logged here come from the document parsed before
                        // the delete, because the entity is already gone at this point.
                        using (var logger = currentContext.CreateBuildEventedChangeLog(currentUri.ProjectUrl))
                        {
                            if (logger != null)
                            {
                                // An untyped document logs an empty subtype here, where Create
                                // would log null.
                                var subType = GetSubTypeWhenDocumentIsTypedElement(xmlDoc);
                                logger.CreateChangeLogEntry(
                                    ChangeLogAction.Delete,
                                    httpRequest.Url.TrimBase().ToString(),
                                    Definitions.ContentTypeApplicationXml,
                                    entity.EntityType, xmlDoc.Name, 
                                    null,
                                    subType,
                                    null);
                            }
                        }

                        // create and publish event
                        currentEvent.Publish(eventCollection);
                        // The events published here are the ones document.Delete added, and they
                        // form the body of the 200 reply.
                        var dataObjects = new DataHandlerResultBuilder(this.dtoFactory.Create(eventCollection));
                        return dataObjects.WithStatusCode(200).Build();
                    }

                    // Reached when GetEntity returns nothing that is an XmlEntity.
                    return new HandlerResult(string.Format("Entity with url '{0} does not exist!'", currentUri), 404);
                }
                catch (ResourceNotFoundException e) // already deleted
                {
                    // Treats a missing primary key as a completed deletion, but still answers 404
                    // so the client sees that nothing was deleted.
                    Log.Warn("Primary key does not exist. No deletion required.");
                    return new HandlerResult("Delete of " + httpRequest.Url + " failed: " + e.Message, 404); // 404: Not Found. Goal was achived
                }
                catch (DataContextException e)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 500);
                }
                catch (DataModelException e)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 404);
                }
                catch (XmlObjectCacheException e)
                {
                    // This clause sees only XmlObjectCacheException. Any other
                    // ObjectCacheException falls to the general clause below, which answers 500
                    // without checking the reason.
                    switch (e.Reason)
                    {
                        // cache does not contain an entry for the given id
                        case ObjectCacheException.ExceptionReason.CacheKeyNotExist:
                            Log.Warn("Primary key does not exist. No deletion required.");
                            return new HandlerResult("Delete of " + httpRequest.Url + " failed: " + e.Message, 404); // 404: Not Found. Goal was achived
                        // could happen when a folder/document changes in an other form
                        case ObjectCacheException.ExceptionReason.XmlMismatch:
                            Log.Error(e);
                            return new HandlerResult(e.Message, 415);
                        // looks like a unknown error
                        // tested: it may also happen that a document/folder is validated after a schema update
                        //         the persisted xml file is not valid and the cache throws exception.
                        default:
                            Log.Error(e);
                            return new HandlerResult(e.Message, 500);
                    }
                }
                catch (ObjectCacheException e)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 500);
                }
                catch (RestUriParserException e)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 400);
                }
                finally
                {
                    // if no commit has happened, transaction will be undone
                    if (currentContext.Transaction.HasValue)
                    {
                        currentContext.Rollback();
                    }

                    // Runs on every exit, after the optional rollback, so the pool always gets
                    // back the context taken before the try.
                    this.dataContextPool.DisposeContext(currentContext);
                }
            }
        }

        #endregion
        #region Read
        /// <summary>
        /// Returns a single entity for element URIs and all entities for collection URIs, with 200.
        /// Nothing is written here, so a null event collection is passed and no transaction is
        /// opened. An element that cannot be found gives 404. A successful collection read keeps
        /// its context, because the DTO factory receives it together with the list.
        /// </summary>
        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            var returnRootUrl = false;

            var currentUri = httpRequest.Url.TrimBase();
            var currentContext = this.dataContextPool.Get(httpRequest.Method, currentUri, null);
            currentContext.UserName = httpRequest.UserName;
            try
            {
                var sb = new StringBuilder();
                httpRequest.Query.Foreach(
                    kvp => sb.AppendFormat("{0}={1};", kvp.Key, kvp.Value));

                Log.DebugFormat("Read (URI = {0}, Values = {1}).", currentUri, sb);

                var document = currentContext.CreateDocumentPersistence();
                if (httpRequest.Url.Type == RestUriParser.ResourceType.Element)
                {
                    // GetEntity gets the untrimmed request URL here, while Delete and Update pass
                    // the trimmed one.
                    var xmlEntity = document.GetEntity(httpRequest.Url);
                    if (xmlEntity != null)
                    {
                        var dataObjects = this.dtoFactory.Create(xmlEntity, httpRequest.Url);
                        return new DataHandlerResultBuilder(dataObjects).WithStatusCode(200).Build();
                    }
                }
                else
                {
                    // ToList runs the whole enumeration inside the try, so errors raised while
                    // reading the collection are mapped by the catch clauses below.
                    var collection = document.GetCollection(httpRequest.Url).ToList();
                    returnRootUrl = true; // data context will dispose root document

                    // The flag was already set before this call, so the finally keeps the context
                    // even if building the response throws.
                    return new DataHandlerResultBuilder(this.dtoFactory.Create(collection, httpRequest.Url, currentContext))
                        .WithStatusCode(200).Build();
                }

                // Reached only for an element URI whose entity lookup returned null.
                return new HandlerResult(404);
            }
            catch (ObjectCacheException e)
            {
                Log.Error(e);
                return new HandlerResult(e.Message, 500);
            }
            catch (ResourceNotFoundException e)
            {
                Log.Error(e);
                return new HandlerResult(e.Message, 404);
            }
            catch (DataContextException e)
            {
                Log.Error(e);
                return new HandlerResult(e.Message, 500);
            }
            catch (DataModelException e)
            {
                Log.Error(e);
                return new HandlerResult(e.Message, 404);
            }
            catch (RestUriParserException e)
            {
                Log.Error(e);
                return new HandlerResult(e.Message, 400);
            }
            finally
            {
                // The context is disposed on every path except a collection read that got past the
                // flag.
                if (returnRootUrl == false)
                {
                    this.dataContextPool.DisposeContext(currentContext);
                }
            }
        }

        #endregion
        #region Update

        /// <summary>
        /// Replaces one entity's content with the Atom entry in the body. The URI must address an
        /// element, the collection must be writable, and the body and content type rules are the
        /// same as in Create. The old and new XML are compared, and the changed nodes are recorded
        /// in the change log. After Commit an Update event is published and 200 is returned without
        /// a Location header.
        /// </summary>
        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            #region entry checks

            // filter the query for better readability
            var sb = new StringBuilder();
            httpRequest.Query.Foreach(
                kvp => sb.AppendFormat("{0}={1};", kvp.Key, kvp.Value));

            var currentUri = httpRequest.Url.TrimBase();

            Log.DebugFormat(
                "Update (URI = {0}, Type = {1}, Values = {2}).", currentUri, httpRequest.Query.ContentType, sb);

            // Checked before any event or context exists, so a collection URI costs nothing from
            // the pool.
            if (currentUri.Type != RestUriParser.ResourceType.Element)
            {
                var error = string.Format("Uri must address an element/entity. Uri addresses a read-only resource. ({0})", currentUri);
                Log.Warn(error);
                return new HandlerResult(error, 405);
            }

            #endregion
            using (var currentEvent = this.eventFactory.GetEvent())
            {
                var eventCollection = new EventCollectionBuilder().Build();
                // The context is fetched inside the try, so it may still be null in the finally if
                // the data-model lookup throws first.
                IDataContext currentContext = null;
                try
                {
                    // Unlike Create and Delete, this lookup sits inside the try, so its not-found
                    // and data-model exceptions are answered with 404.
                    var entity = (EntityCollection)this.dataModelService.Get(currentUri).GetCollection(currentUri.ToString());
                    currentContext = this.dataContextPool.Get(httpRequest.Method, currentUri, eventCollection);
                    currentContext.UserName = httpRequest.UserName;
                    string subType = null;

                    if (entity.Access == Access.Read)
                    {
                        var error = string.Format("Resource is write protected and cannot be modified.({0})", currentUri);
                        Log.Warn(error);
                        return new HandlerResult(error, 405);
                    }

                    // The body check runs after the context was taken, so this early return still
                    // reaches the finally and gives the context back.
                    var binaryDataObject = (dataObject as BinaryDataObject);
                    if (binaryDataObject == null)
                    {
                        var error = string.Format("Request must contain a body regarding the collection's entity type.({0})", currentUri);
                        Log.Warn(error);

                        return new HandlerResult(error, 400);
                    }

                    // From here on, every early return before Commit goes through the finally and
                    // is rolled back.
                    currentContext.BeginTransaction(TransactionType.Write);

                    var document = currentContext.CreateDocumentPersistence();

                    if (!Definitions.ContentTypesApplicationXml.Any(ct => httpRequest.Query.ContentType.StartsWith(ct)))
                    {
                        var error = string.Format("Request content-type must be application main type with an XML sub type.({0})", currentUri);
                        Log.Warn(error);
                        return new HandlerResult(error, 400);
                    }

                    #region extract atom entry from request body
                    var atomEntry = new AtomEntryBuilder()
                        .WithDocument(binaryDataObject.Content)
                        .Build();

                    if (atomEntry.Content == null)
                    {
                        var error = "No atom content or no atom content child elements available";
                        Log.Error(error);
                        return new HandlerResult(error, 400);
                    }
                    #endregion
                    
                    // The current stored version must exist. It is both the base for the
                    // comparison and the target of the update.
                    var currentEntity = document.GetEntity(currentUri) as XmlEntity;
                    if (currentEntity == null)
                    {
                        return new HandlerResult(string.Format("Entity with url '{0}' does not exist!", currentUri), 404);
                    }
                    
                    // XElement.Parse throws an XmlException on malformed text, and the catch below
                    // answers that with 400.
                    var oldDocument = XElement.Parse(currentEntity.Content.StringContent);
                    var writer = new XmlNodeComparer(oldDocument);

                    // ToList finishes the comparison before ChangedNodes is read. This matters if
                    // CompareTo yields its results lazily.
                    var changedNodes = writer.CompareTo(atomEntry.Content).ToList();
                    var collectionedChangedNodes = writer.ChangedNodes();

                    #region build event arguments
                    
                    // The comparison above used the stored content before this call overwrites it.
                    var updatedEntity = document.Update(currentUri, atomEntry.Content);
                    // The request content is parsed here, not the stored result. A subtype is read
                    // only when the parsed object is the concrete TypedElementDocument type.
                    var updatedDocument = this.documentParser.Parse(atomEntry.Content);

                    var name = updatedDocument.Name;
                    if (updatedDocument is TypedElementDocument)
                    {
                        subType = ((ITypedElementDocument)updatedDocument).SubType;
                    }
                    #endregion

                    using (var logger = currentContext.CreateBuildEventedChangeLog(currentUri.ProjectUrl))
                    {
                        if (logger != null)
                        {
                            // A null entity type is logged as an empty string, and both views of
                            // the changes are recorded.
                            logger.CreateChangeLogEntry(ChangeLogAction.Update, currentUri.ToString(), Definitions.ContentTypeApplicationXml, entity.EntityType ?? string.Empty, name, changedNodes, subType, collectionedChangedNodes);
                        }
                    }

                    // everything is ok. the client's sees only the 200 ok.
                    currentContext.Commit();

                    // currentUri is already relative, so no absolute URL is built for the Update
                    // event, unlike Create.
                    var changedArgs = new EntityChangedEventArgsBuilder()
                        .WithAction(updatedEntity.Id, currentUri, ChangeAction.Update)
                        .WithChangedTime(updatedEntity.LastModified)
                        .WithEtag(updatedEntity.Version.Value);
                    
                    eventCollection.Add(changedArgs.Build());

                    // create and publish event
                    currentEvent.Publish(eventCollection);
                    var dataObjects = new DataHandlerResultBuilder(this.dtoFactory.Create(eventCollection));
                    return dataObjects.WithStatusCode(200).Build();
                }
                catch (ModelException e) // compare your entity with the schema first
                {
                    // A content model violation is answered with 500 and logged only as a warning.
                    Log.Warn(e.Message);
                    return new HandlerResult(e.Message, 500);
                }
                catch (XmlException) // body is not a xml object
                {
                    var error = string.Format("Request body must be XML.({0})", httpRequest.Url);
                    Log.Warn(error);
                    return new HandlerResult(error, 400);
                }
                catch (ObjectCacheException e)
                {
                    Log.Error(e);
                    if (e.Reason == ObjectCacheException.ExceptionReason.XmlMismatch)
                    {
                        return new HandlerResult(e.Message, 415);
                    }

                    return new HandlerResult(e.Message, 500);
                }
                catch (ResourceNotFoundException e)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 404);
                }
                catch (DataContextException e)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 500);
                }
                catch (DataModelException e)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 404);
                }
                catch (RestUriParserException e)
                {
                    Log.Error(e);
                    return new HandlerResult(e.Message, 400);
                }
                finally
                {
                    // if no commit has happened, transaction will be undone
                    if (currentContext != null)
                    {
                        // Runs only if the pool returned a context. Rollback covers any return or
                        // exception after BeginTransaction that preceded Commit.
                        if (currentContext.Transaction.HasValue)
                        {
                            currentContext.Rollback();
                        }

                        this.dataContextPool.DisposeContext(currentContext);
                    }
                }
            }
        }

        #endregion
        #endregion
        #region private methods

        /// <summary>
        /// Joins the request's root URL with the entity's relative URL as a string, which gives the
        /// absolute location used in the Create reply.
        /// </summary>
        private static RestUri GetAbsoluteEntityUrl(IHttpRequest request, Uri entityUrl)
        {
            return request.Url.RootUrl.Append(entityUrl.ToString());
        }

        /// <summary>
        /// Returns an empty string when the document does not implement ITypedElementDocument.
        /// </summary>
        private static string GetSubTypeWhenDocumentIsTypedElement(IDocument xmlDocument)
        {
            ITypedElementDocument typedElement = xmlDocument as ITypedElementDocument;
            
            var subType = typedElement == null ? string.Empty : typedElement.SubType;
            return subType;
        }

        /// <summary>
        /// Denies removal only for user-group documents whose Removable flag is false. Any other
        /// document can be removed.
        /// </summary>
        private static bool IsRemovingDenied(IDocument document)
        {
            var removable = document as IUserGroupDocument;
            return removable != null && !removable.Removable;
        }

        #endregion
    }
}
