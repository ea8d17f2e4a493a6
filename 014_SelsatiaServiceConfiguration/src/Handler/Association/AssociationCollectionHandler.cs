/*
 * Serves HTTP requests on association collections between documents: create, delete and read,
 * while every update is refused. Create and Delete follow the same shape. They build an event
 * collection, take a data context from the pool keyed by method, trimmed URI and events, run a
 * private worker that opens a write transaction, publish the events, and map known exceptions to
 * status codes. In finally they roll back any transaction still present and return the context to
 * the pool. Read uses no events or transaction and dispatches on whether the URI names a
 * collection or a single association.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.Helper;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.BaseSystem.Repository;
using Selsatia.BaseSystem.Rest;
using Selsatia.Service.Configuration.ChangeLog;
using Selsatia.Service.Configuration.Data;
using Selsatia.Service.Configuration.Data.Association;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.DataContext.Pool;
using Selsatia.Service.Configuration.Dto.Association;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.DataObject.Factory;
using Selsatia.Service.Configuration.Event.Args.Builder;
using Selsatia.Service.Configuration.Event.Extended;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Result;
using Selsatia.Service.Configuration.Handler.Result.Builder;
using Selsatia.Service.Configuration.Xml;
using log4net;

namespace Selsatia.Service.Configuration.Handler.Association
{
    /// <summary>
    /// Defines the <see cref="AssociationCollectionHandler"/> class.
    /// </summary>
    public class AssociationCollectionHandler : IHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AssociationCollectionHandler));
        /// <summary>
        /// Supplies a disposable event creator for each Create or Delete call, and events gathered
        /// during that call go out through its Publish.
        /// </summary>
        private readonly IEventFactory<Event.Args.IEventCollection> eventFactory;
        private readonly IDtoFactory dtoFactory;
        private readonly IAssociationDocumentParser parser;
        private readonly ILinkFactory linkFactory;
        /// <summary>
        /// Hands out one data context per request; each public method returns its context through
        /// DisposeContext in a finally block, so every Get must be paired with that call.
        /// </summary>
        private readonly IDataContextPool dataContextPool;

        public AssociationCollectionHandler(IDataContextPool dataContextPool, IEventFactory<Event.Args.IEventCollection> eventFactory, IDtoFactory dtoFactory, IAssociationDocumentParser parser, ILinkFactory linkFactory)
        {
            this.dataContextPool = dataContextPool;
            this.eventFactory = eventFactory;
            this.dtoFactory = dtoFactory;
            this.parser = parser;
            this.linkFactory = linkFactory;
        }

        /// <summary>
        /// Gets the ExecutionThread.
        /// </summary>
        public ExecutionContext ExecutionThread => ExecutionContext.ForkWorkerThread;

        /// <summary>
        /// Gets the Parser.
        /// </summary>
        public Request.Parser.IRequestParser Parser => null;

        /// <summary>
        /// The create.
        /// </summary>
        /// <param name="httpRequest">The httpRequest<see cref="IHttpRequest"/>.</param>
        /// <param name="dataObject">The dataObject<see cref="DataObject.IDataObject"/>.</param>
        /// <param name="parameter">The parameter<see cref="Request.Parser.IRequestParameter"/>.</param>
        /// <returns>The <see cref="HandlerResult"/>.</returns>
        public HandlerResult Create(IHttpRequest httpRequest, DataObject.IDataObject dataObject,
            Request.Parser.IRequestParameter parameter = null)
        {
            const string errorRequestBody = "Request must contain a body regarding the collection's entity type.({0})";
            const string errorContentType = "Request content-type must be application main type with an XML sub type.({0})";
            const string errorXml = "Request body must be XML.({0})";
            var requestUri = httpRequest.Url.TrimmedBaseUri();
            var stringBuilder = new System.Text.StringBuilder();
            // Builds "key=value;" pairs for the debug log only; a query of a=1&b=2 yields
            // "a=1;b=2;".
            httpRequest.Query.Foreach(kvp => stringBuilder.AppendFormat("{0}={1};", kvp.Key, kvp.Value));
            Log.DebugFormat("Create (URI = {0}, Type = {1}, Values = {2}).", requestUri, dataObject?.ContentType, stringBuilder);
            // Only a binary data object carries a body the parser can read. Null or any other
            // object type is rejected with 400 before a data context is taken, so nothing needs
            // disposing on this path.
            if (!(dataObject is DataObject.BinaryDataObject binaryObject))
            {
                var errorRequestBodyIsNull = string.Format(errorRequestBody, httpRequest.Url);
                Log.Warn(errorRequestBodyIsNull);
                return new HandlerResult(errorRequestBodyIsNull, 400);
            }

            // The event creator is disposed when the block ends, after the finally below has
            // already rolled back and returned the context.
            using (var eventCreator = eventFactory.GetEvent())
            {
                var builder = new EventCollectionBuilder();
                var events = builder.Build();
                // The same events instance is passed to the pooled context and to
                // CreateAssociation, and that instance is the one published.
                var dataContext = dataContextPool.Get(httpRequest.Method, requestUri, events);
                dataContext.UserName = httpRequest.UserName;
                try
                {
                    // The content-type check runs inside the try so the finally still disposes the
                    // context. A type matches when it starts with any listed entry, so trailing
                    // parameters after a listed type still pass.
                    if (!Definitions.ContentTypesApplicationXml.Any(ct => dataObject.ContentType.StartsWith(ct)))
                    {
                        var contentTypeNotSupported = string.Format(errorContentType, httpRequest.Url);
                        Log.Warn(contentTypeNotSupported);
                        return new HandlerResult(contentTypeNotSupported, 400);
                    }

                    var result = CreateAssociation(httpRequest, binaryObject, dataContext, events);
                    // Publish runs whenever the worker returns, including its 400, 404 and 409
                    // results, but the worker adds its event only after a successful commit.
                    eventCreator.Publish(events);
                    return result;
                }
                catch (Service.Data.ModelException modelEx)
                {
                    Log.Warn(modelEx.Message);
                    return new HandlerResult(modelEx.Message, 500);
                }
                catch (System.Xml.XmlException)
                {
                    // An XmlException is not caught in CreateAssociation, so it reaches this point
                    // and is answered with 400.
                    var errorXmlBodyIsNoXml = string.Format(errorXml, httpRequest.Url);
                    Log.Warn(errorXmlBodyIsNoXml);
                    return new HandlerResult(errorXmlBodyIsNoXml, 400);
                }
                catch (ObjectCacheException ocEx)
                {
                    Log.Error(ocEx);
                    // Only a wrong data object type becomes 415 Unsupported Media Type; every
                    // other cache failure is answered with 500.
                    if (ocEx.Reason == ObjectCacheException.ExceptionReason.WrongDataObjectType)
                    {
                        return new HandlerResult(ocEx.Message, 415);
                    }

                    return new HandlerResult(ocEx.Message, 500);
                }
                catch (ResourceNotFoundException rnfe)
                {
                    Log.Error(rnfe);
                    return new HandlerResult(rnfe.Message, 404);
                }
                catch (DataContextException dcEx)
                {
                    Log.Error(dcEx);
                    return new HandlerResult(dcEx.Message, 500);
                }
                catch (DataModelException mEx)
                {
                    Log.Error(mEx);
                    // A DataModelException is answered with 404, while ModelException above is
                    // answered with 500.
                    return new HandlerResult(mEx.Message, 404);
                }
                catch (RestUriParserException rex)
                {
                    Log.Error(rex);
                    return new HandlerResult(rex.Message, 400);
                }
                finally
                {
                    // CreateAssociation returns its 409 and 404 results after BeginTransaction
                    // without committing. Whenever the context still reports a transaction, it is
                    // rolled back here. For example, an association inserted just before a 404 for
                    // a missing end document is discarded.
                    if (dataContext.Transaction != null)
                    {
                        dataContext.Rollback();
                    }

                    dataContextPool.DisposeContext(dataContext);
                }
            }
        }

        /// <summary>
        /// The delete.
        /// </summary>
        /// <param name="httpRequest">The httpRequest<see cref="IHttpRequest"/>.</param>
        /// <param name="parameter">The parameter<see cref="Request.Parser.IRequestParameter"/>.</param>
        /// <returns>The <see cref="HandlerResult"/>.</returns>
        public HandlerResult Delete(IHttpRequest httpRequest, Request.Parser.IRequestParameter parameter = null)
        {
            using (var eventCreator = eventFactory.GetEvent())
            {
                var builder = new EventCollectionBuilder();
                var events = builder.Build();

                var requestUri = httpRequest.Url.TrimmedBaseUri();
                var dataContext = dataContextPool.Get(httpRequest.Method, requestUri, events);
                dataContext.UserName = httpRequest.UserName;
                try
                {
                    var result = DeleteAssociation(httpRequest, dataContext, events);
                    // As in Create, publishing follows any returned result, but only the
                    // successful path adds an event to the collection.
                    eventCreator.Publish(events);
                    return result;
                }
                catch (ResourceNotFoundException rnfe)
                {
                    Log.Warn("Primary key does not exist. No deletion required.");
                    return new HandlerResult($"Delete of {httpRequest.Url} failed: {rnfe.Message}", 404);
                }
                catch (DataContextException dataContextException)
                {
                    Log.Error(dataContextException);
                    return new HandlerResult(dataContextException.Message, 500);
                }
                catch (DataModelException mEx)
                {
                    Log.Error(mEx);
                    return new HandlerResult(mEx.Message, 404);
                }
                catch (ObjectCacheException ocEx)
                {
                    Log.Error(ocEx);
                    return new HandlerResult(ocEx.Message, 500);
                }
                catch (RestUriParserException rex)
                {
                    Log.Error(rex);
                    return new HandlerResult(rex.Message, 400);
                }
                finally
                {
                    // DeleteAssociation's 405 and 404 returns and any exception after
                    // BeginTransaction leave the transaction uncommitted, and it is rolled back
                    // here.
                    if (dataContext.Transaction != null)
                    {
                        dataContext.Rollback();
                    }

                    dataContextPool.DisposeContext(dataContext);
                }
            }
        }

        /// <summary>
        /// The read.
        /// </summary>
        /// <param name="httpRequest">The httpRequest<see cref="IHttpRequest"/>.</param>
        /// <param name="parameter">The parameter<see cref="Request.Parser.IRequestParameter"/>.</param>
        /// <returns>The <see cref="HandlerResult"/>.</returns>
        public HandlerResult Read(IHttpRequest httpRequest, Request.Parser.IRequestParameter parameter = null)
        {
            var requestUri = httpRequest.Url.TrimmedBaseUri();
            // Read passes no event collection and never publishes, and its finally only disposes
            // the context without checking for a transaction.
            var dataContext = dataContextPool.Get(httpRequest.Method, requestUri, null);
            try
            {
                return ReadAssociation(httpRequest, dataContext);
            }
            catch (ObjectCacheException ocEx)
            {
                Log.Error(ocEx);
                return new HandlerResult(ocEx.Message, 500);
            }
            catch (ResourceNotFoundException rnfe)
            {
                Log.Error(rnfe);
                return new HandlerResult(rnfe.Message, 404);
            }
            catch (DataContextException dataContextException)
            {
                Log.Error(dataContextException);
                return new HandlerResult(dataContextException.Message, 500);
            }
            catch (DataModelException mEx)
            {
                Log.Error(mEx);
                return new HandlerResult(mEx.Message, 404);
            }
            catch (RestUriParserException rex)
            {
                Log.Error(rex);
                return new HandlerResult(rex.Message, 400);
            }
            finally
            {
                dataContextPool.DisposeContext(dataContext);
            }
        }

        /// <summary>
        /// The update.
        /// </summary>
        /// <param name="httpRequest">The httpRequest<see cref="IHttpRequest"/>.</param>
        /// <param name="dataObject">The dataObject<see cref="DataObject.IDataObject"/>.</param>
        /// <param name="parameter">The parameter<see cref="Request.Parser.IRequestParameter"/>.</param>
        /// <returns>The <see cref="HandlerResult"/>.</returns>
        public HandlerResult Update(IHttpRequest httpRequest, DataObject.IDataObject dataObject,
            Request.Parser.IRequestParameter parameter = null)
        {
            // Every update is refused with 405 without reading the request or touching a data
            // context.
            return new HandlerResult("Method not allowed", 405);
        }

        /// <summary>
        /// creates a new association given by the request
        /// </summary>
        /// <param name="httpRequest"></param>
        /// <param name="binaryDataObject"></param>
        /// <param name="dataContext"></param>
        /// <param name="eventCollection"></param>
        /// <returns></returns>
        private HandlerResult CreateAssociation(IHttpRequest httpRequest, DataObject.BinaryDataObject binaryDataObject,
            IDataContext dataContext, Event.Args.IEventCollection eventCollection)
        {
            try
            {
                var links = parser.Parse(binaryDataObject.Content).ToList();
                // Only the first link and its first end are used below; two or more links are
                // rejected with 400 before any transaction starts.
                if (links.Count > 1)
                {
                    return new HandlerResult("Creating more than one association in one request is not supported! Send list containing only one link element!", 400);
                }

                // The document persistence is used only to look up the names of the two documents
                // the new association links.
                var placeholder = dataContext.CreateDocumentPersistence();
                var persistence = dataContext.CreateAssociationPersistence();
                dataContext.BeginTransaction(TransactionType.Write);
                // Insert receives the request URL, the first end's href, the removable flag, an
                // empty string and the sort index. A null result is answered with 409 and leaves
                // the transaction for the rollback in Create's finally.
                var association = persistence.Insert(httpRequest.Url, links.ElementAt(0).Ends.ElementAt(0).Href, links.ElementAt(0).Removable, string.Empty, links.ElementAt(0).Ends.ElementAt(0).SortIndex);
                if (association == null)
                {
                    return new HandlerResult("Association already exists", 409);
                }
                // creating change log
                var link = this.linkFactory.Create(association);
                var leftDocument = placeholder.GetDocument(link.Ends.ElementAt(0).Href);
                var rightDocument = placeholder.GetDocument(link.Ends.ElementAt(1).Href);
                if (leftDocument == null || rightDocument == null)
                {
                    return new HandlerResult("Entity of requested association cannot be found.", 404);
                }

                // The change log may be null, in which case no entry is written and the insert is
                // still committed.
                using (var changeLog = dataContext.CreateBuildEventedChangeLog(httpRequest.Url.ProjectUrl))
                {
                    changeLog?.CreateChangeLogAssociationEntry(ChangeLogAction.Create, link.SelfUrl.TrimBase(),
                        link.Ends.ElementAt(0).Category, leftDocument.Name,
                        link.Ends.ElementAt(1).Category, rightDocument.Name);
                }

                dataContext.Commit();
                // The Create event is added only after Commit succeeds. The response body is built
                // from the whole event collection, not from the association itself, and the
                // Location header carries the new link's self URL.
                var eventBuilder = new AssociationChangedEventArgsBuilder().WithAction(link, Event.Args.ChangeAction.Create).WithChangedTime(DateTime.Now);
                eventCollection.Add(eventBuilder.Build());

                var dataObject = dtoFactory.Create(eventCollection);
                var dataHandlerResultBuilder = new DataHandlerResultBuilder(dataObject);
                return dataHandlerResultBuilder.WithStatusCode(201).WithLocationHeader(link.SelfUrl.ToString()).Build();
            }
            catch (DataException dEx)
            {
                Log.Error(dEx);
                return new HandlerResult(dEx.Message, 500);
            }
            catch (AssociationLocatorException aleEx)
            {
                Log.Error(aleEx);
                return new HandlerResult(aleEx.Message, 404);
            }
            catch (AssociationDocumentParserException adpEx)
            {
                Log.Error(adpEx);
                return new HandlerResult(adpEx.Message, 400);
            }
            catch (AssociationModelException amEx)
            {
                Log.Error(amEx);
                return new HandlerResult(amEx.Message, 400);
            }
        }

        /// <summary>
        /// delete an existing association given by the request
        /// </summary>
        /// <param name="httpRequest"></param>
        /// <param name="dataContext"></param>
        /// <param name="eventCollection"></param>
        /// <returns></returns>
        private HandlerResult DeleteAssociation(IHttpRequest httpRequest, IDataContext dataContext, Event.Args.IEventCollection eventCollection)
        {
            var persistence = dataContext.CreateAssociationPersistence();
            var placeholder = dataContext.CreateDocumentPersistence();
            try
            {
                // The transaction begins before the lookup, so the 405 and 404 returns below leave
                // it for Delete's finally to roll back.
                dataContext.BeginTransaction(TransactionType.Write);
                var association = persistence.Get(httpRequest.Url);
                if (association != null)
                {
                    // Associations flagged as not removable are refused with 405 before any
                    // document lookup.
                    if (!association.Removable)
                    {
                        return new HandlerResult("Association is not removable", 405);
                    }

                    var link = linkFactory.Create(association);
                    var leftDocument = placeholder.GetDocument(link.Ends.ElementAt(0).Href);
                    var rightDocument = placeholder.GetDocument(link.Ends.ElementAt(1).Href);
                    if (leftDocument == null || rightDocument == null)
                    {
                        // A missing end document is answered with 405 here, whereas creation
                        // answers the same case with 404.
                        return new HandlerResult("Entity of requested association cannot be found.", 405);
                    }

                    // The row is deleted before the change log entry and Commit, so an exception
                    // in either leaves the delete uncommitted for the rollback in Delete's
                    // finally.
                    persistence.Delete(httpRequest.Url);
                    using (var changeLog = dataContext.CreateBuildEventedChangeLog(httpRequest.Url.ProjectUrl))
                    {
                        changeLog?.CreateChangeLogAssociationEntry(ChangeLogAction.Delete, link.SelfUrl.TrimBase(),
                            link.Ends.ElementAt(0).Category, leftDocument.Name,
                            link.Ends.ElementAt(1).Category, rightDocument.Name);
                    }

                    dataContext.Commit();
                    var eventBuilder = new AssociationChangedEventArgsBuilder().WithAction(link, Event.Args.ChangeAction.Delete).WithChangedTime(DateTime.Now);
                    eventCollection.Add(eventBuilder.Build());

                    var dataObject = dtoFactory.Create(eventCollection);
                    var dataHandlerResultBuilder = new DataHandlerResultBuilder(dataObject);
                    // A successful delete answers 200 with the event collection as its body and no
                    // Location header.
                    return dataHandlerResultBuilder.WithStatusCode(200).Build();
                }

                // Reached when no association matches the URL; the open transaction is rolled back
                // by Delete's finally.
                return new HandlerResult($"No association could be found addressed with uri '{httpRequest.Url.TrimBase()}'", 404);
            }
            catch (AssociationModelException amex)
            {
                Log.Error(amex);
                return new HandlerResult(amex.Message, 400);
            }
            catch (DataException dEx)
            {
                Log.Error(dEx);
                return new HandlerResult(dEx.Message, 500);
            }
            catch (AssociationLocatorException aleEx)
            {
                Log.Error(aleEx);
                return new HandlerResult(aleEx.Message, 404);
            }
        }

        /// <summary>
        /// selects the right read operation depending on the resource type (collection or singleton)
        /// </summary>
        /// <param name="httpRequest">the http request</param>
        /// <param name="dataContext"> the data context</param>
        /// <returns> the handler result</returns>
        private HandlerResult ReadAssociation(IHttpRequest httpRequest, IDataContext dataContext)
        {
            try
            {
                // A URL typed as a collection lists all matching links; any other resource type is
                // treated as a single association.
                if (httpRequest.Url.Type == RestUriParser.ResourceType.Collection)
                {
                    return GetCollection(httpRequest, dataContext);
                }

                return Get(httpRequest, dataContext);
            }
            catch (DataException dEx)
            {
                Log.Error(dEx);
                return new HandlerResult(dEx.Message, 500);
            }
            catch (AssociationLocatorException aleEx)
            {
                Log.Error(aleEx);
                return new HandlerResult(aleEx.Message, 404);
            }
            catch (AssociationDocumentParserException adpEx)
            {
                Log.Error(adpEx);
                return new HandlerResult(adpEx.Message, 400);
            }
            catch (AssociationModelException amEx)
            {
                Log.Error(amEx);
                return new HandlerResult(amEx.Message, 400);
            }
        }

        /// <summary>
        /// reads an association
        /// </summary>
        /// <param name="request">HTTP request</param>
        /// <param name="dataContext">data context</param>
        /// <returns>an handler result containing an association when found</returns>
        private HandlerResult Get(IHttpRequest request, IDataContext dataContext)
        {
            var manager = dataContext.CreateAssociationPersistence();
            var association = manager.Get(request.Url);
            if (association != null)
            {
                // The single association is wrapped in a one-element list so that both read paths
                // use the same DTO factory overload.
                var dataObject = this.dtoFactory.Create(new List<IAssociation>() { association }, request.Url.RootUrl);
                var dataHandlerResultBuilder = new DataHandlerResultBuilder(dataObject);
                return dataHandlerResultBuilder.WithStatusCode(200).Build();
            }

            return new HandlerResult("Association with specified id not found!", 404);
        }

        /// <summary>
        /// reads an association collection
        /// </summary>
        /// <param name="request">HTTP Request</param>
        /// <param name="dataContext">data context</param>
        /// <returns>an hanlder result containing all matching associations</returns>
        private HandlerResult GetCollection(IHttpRequest request, IDataContext dataContext)
        {
            var manager = dataContext.CreateAssociationPersistence();
            // There is no not-found branch: whatever GetLinks returns is turned into a DTO and
            // answered with 200.
            var associations = manager.GetLinks(request.Url);
            var dataObject = this.dtoFactory.Create(associations, request.Url.RootUrl);
            var dataHandlerResultBuilder = new DataHandlerResultBuilder(dataObject);
            return dataHandlerResultBuilder.WithStatusCode(200).Build();
        }
    }
}
