/*
 * Imports group addresses from an uploaded export file into an entity collection and replaces
 * whatever the collection held. Create checks the filename and importurl query parameters and the
 * binary body, and the file extension picks how the body is parsed. Inside one write transaction
 * it then deletes the target collection, inserts one entity per address built from a shared XML
 * template, and records a change log entry. Once the target repository has been found, a
 * collection reset event is published. A data context that was obtained goes back to the pool, and
 * each failing stage maps to its own HTTP status code.
 */
using Selsatia.BaseSystem.Url;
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
using Selsatia.Service.Configuration.Knx;
using Selsatia.Service.Configuration.Resources;
using Selsatia.Service.Configuration.Service.Data;
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Helper;
using Selsatia.Service.Configuration.ChangeLog;

namespace Selsatia.Service.Configuration.Handler.Knx
{
    public class ImportKnxGroupAddressesHandler : IHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ImportKnxGroupAddressesHandler));

        private readonly IDataContextPool dataContextPool;
        private readonly IEventFactory<IEventCollection> eventFactory;
        private readonly IDtoFactory dtoFactory;

        /// <summary>
        /// Parsed once in the constructor and shared by every call. CreateEntityXml overwrites its
        /// Description and Value on each use, so it holds only the most recent group address.
        /// </summary>
        private readonly XDocument groupAddressTemplate;

        private const string QueryParameterFileName = "filename";
        private const string QueryParameterImportUrl = "importurl";

        public ImportKnxGroupAddressesHandler(IDataContextPool dataContextPool, IEventFactory<IEventCollection> eventFactory, ITemplateProvider templateProvider, IDtoFactory dtoFactory)
        {
            if (dataContextPool == null)
            {
                throw new ArgumentNullException(nameof(dataContextPool));
            }

            if (eventFactory == null)
            {
                throw new ArgumentNullException(nameof(eventFactory));
            }

            if (dtoFactory == null)
            {
                throw new ArgumentNullException(nameof(dtoFactory));
            }

            this.dataContextPool = dataContextPool;
            this.eventFactory = eventFactory;
            this.dtoFactory = dtoFactory;

            // Parsing here means a malformed template makes construction fail rather than a later
            // import.
            groupAddressTemplate = XDocument.Parse(templateProvider.Get("groupaddress"));
        }

        public string BaseUri { get; private set; }

        public IEnumerable<HttpMethod> MethodsSupported { get; private set; }

        public ExecutionContext ExecutionThread => ExecutionContext.ForkWorkerThread;

        /// <summary>
        /// No parser is supplied, so Create reads filename and importurl straight from the query
        /// string instead of getting a parsed parameter.
        /// </summary>
        public IRequestParser Parser => null;

        /// <summary>
        /// Checks run in order and each returns early: a missing parameter or a body that is not
        /// binary gives 400, and a missing extension or a parser ArgumentException gives 506.
        /// During the write, a ResourceNotFoundException or DataModelException gives 508 and any
        /// other failure 507. Success gives 201 with a Location header pointing at the collection.
        /// </summary>
        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            // Validate request
            if (!httpRequest.Query.Any(kvp => kvp.Key.Equals(QueryParameterFileName)))
            {
                var message = $"URL parameter '{QueryParameterFileName}' must present in the request";
                Log.Error(message);
                return new HandlerResult(message, 400);
            }

            if (!httpRequest.Query.Any(kvp => kvp.Key.Equals(QueryParameterImportUrl)))
            {
                var message = $"URL parameter '{QueryParameterImportUrl}' must present in the request";
                Log.Error(message);
                return new HandlerResult(message, 400);
            }

            // Read data
            var fileName = httpRequest.Query.First(kvp => kvp.Key.Equals(QueryParameterFileName)).Value;
            // If a key repeats, only its first query entry is used. The raw import URL string is
            // kept for error messages and the change log entry.
            var importUrlString = httpRequest.Query.First(kvp => kvp.Key.Equals(QueryParameterImportUrl)).Value;
            var importUrl = new RestUri(importUrlString, UriKind.RelativeOrAbsolute);
            // The trimmed URL is the single key for the data context, the repository lookup, every
            // insert, the reset event and the Location header.
            var trimmedImportUrl = importUrl.TrimmedBaseUri();

            var binaryDataObject = dataObject as BinaryDataObject;
            if (binaryDataObject == null)
            {
                var message = $"Request must contain a body regarding the collection's entity type.({trimmedImportUrl})";
                Log.Warn(message);
                return new HandlerResult(message, 400);
            }

            // Path.GetExtension keeps the leading dot, so "groups.csv" yields ".csv". A name
            // without an extension is rejected here before any parsing.
            var fileExtension = Path.GetExtension(fileName);
            if(string.IsNullOrEmpty(fileExtension))
            {
                var message = $"'{QueryParameterFileName}' url parameter must have an extension!";
                Log.Error(message);
                return new HandlerResult(message, 506);
            }

            IEnumerable<GroupAddress> groupAddresses;
            try
            {
                var groupAddressExportParser = new GroupAddressExportParser();
                // The extension decides how the parser reads the body bytes. An ArgumentException
                // from the parser is answered the same way as a missing extension.
                groupAddresses = groupAddressExportParser.GetGroupAddresses(fileExtension, binaryDataObject.Content);
            }
            catch (ArgumentException e)
            {
                var message = $"'{QueryParameterFileName}' url parameter must have an extension!";
                Log.Error(message, e);
                return new HandlerResult(message, 506);
            }

            using (var publishEvent = eventFactory.GetEvent())
            {
                // Handed to the data context, extended with the reset event in finally, published,
                // and finally turned into the response body.
                var eventCollection = new EventCollectionBuilder().Build();

                // Declared outside the try so that catch and finally can tell how far the work
                // got. A null repository means no reset event is published, and a null context
                // means there is nothing to roll back or return to the pool.
                IDataContext dataContext = null;
                IXmlEntityRepository collectionEntityRepository = null;

                try
                {
                    dataContext = dataContextPool.Get(httpRequest.Method, trimmedImportUrl, eventCollection);
                    dataContext.UserName = httpRequest.UserName;

                    // Only a context that carries an undo stack opens a new undo operation, and it
                    // does so before the write transaction begins.
                    if(dataContext.UndoStack != null)
                    {
                        dataContext.StartNewUndoOperation();
                    }

                    dataContext.BeginTransaction(TransactionType.Write);

                    // Materialized once, so the emptiness check and the insert loop walk the same
                    // list.
                    var groupAddressList = groupAddresses.ToList();

                    collectionEntityRepository = dataContext.FindXmlRepository(trimmedImportUrl.ToString());
                    // The collection is cleared before any insert, so the import replaces its
                    // contents. With an empty list, the commit leaves the collection empty and no
                    // change log entry is written.
                    collectionEntityRepository.Delete();

                    if (groupAddressList.Any())
                    {
                        var documentPersistence = dataContext.CreateDocumentPersistence();

                        foreach (var groupAddress in groupAddressList)
                        {
                            // Each insert receives the root of the shared template right after
                            // CreateEntityXml has filled it for this address, so the fill and the
                            // insert must stay paired in this order.
                            documentPersistence.Insert(trimmedImportUrl, CreateEntityXml(groupAddress).Root);
                        }

                        using (var changeLog = dataContext.CreateBuildEventedChangeLog(trimmedImportUrl.ProjectUrl))
                        {
                            // When the change log is null, the import is committed without a
                            // change log entry.
                            changeLog?.CreateChangeLogImportGroupAddressesEntry(importUrlString, fileName);
                        }
                    }

                    dataContext.Commit();
                }
                catch (ResourceNotFoundException ex)
                {
                    var message = $"'{importUrlString}' import url does not target a valid/existing entity collection!";
                    Log.Error(message, ex);
                    // The context is still null if the pool lookup itself threw, which is why the
                    // rollback is null-conditional.
                    dataContext?.Rollback();
                    return new HandlerResult(message, 508);
                }
                catch (DataModelException ex)
                {
                    var message = $"'{importUrlString}' import url is not valid regarding the data model!";
                    Log.Error(message, ex);
                    dataContext?.Rollback();
                    return new HandlerResult(message, 508);
                }
                catch (Exception ex)
                {
                    var message = $"ETS export file is not a valid/well formed!";
                    Log.Error(message, ex);
                    dataContext?.Rollback();
                    return new HandlerResult(message, 507);
                }
                finally
                {
                    // This runs even after a catch has returned, so the reset event goes out
                    // whenever the repository was found, including after a rollback.
                    if (collectionEntityRepository != null)
                    {
                        // Notify
                        var eventCollectionResetEventArgsBuilder = new CollectionResetEventArgsBuilder()
                            .WithUrl(trimmedImportUrl)
                            .WithChangedTime(DateTime.Now);
                        eventCollection.Add(eventCollectionResetEventArgsBuilder.Build());
                        publishEvent.Publish(eventCollection);
                    }

                    if (dataContext != null)
                    {
                        dataContextPool.DisposeContext(dataContext);
                    }
                }

                // Reached only on success; the response body is built from the same event
                // collection that was published.
                var dataHandlerResultBuilder = new DataHandlerResultBuilder(dtoFactory.Create(eventCollection));
                return dataHandlerResultBuilder
                    .WithStatusCode(201)
                    .WithLocationHeader(trimmedImportUrl.ToString())
                    .Build();
            }
        }

        /// <summary>
        /// Only Create does any work; the other verbs answer 405.
        /// </summary>
        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        /// <summary>
        /// Writes the name into Description and the address into Value, formatted with the
        /// invariant culture so the text does not vary with the server locale. It returns the
        /// shared template document itself, not a new one.
        /// </summary>
        private XDocument CreateEntityXml(GroupAddress groupAddress)
        {
            groupAddressTemplate.Root.Element(Definitions.ConfigurationXmlNamespace + "Description")
                .SetValue(groupAddress.Name);

            groupAddressTemplate.Root.Element(Definitions.ConfigurationXmlNamespace + "Value")
                .SetValue(Convert.ToString(groupAddress.Address, CultureInfo.InvariantCulture));

            return groupAddressTemplate;
        }
    }
}
