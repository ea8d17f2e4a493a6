namespace Selsatia.Service.Configuration.Handler.Batch
{
    using System;
    using System.IO;
    using System.Xml.Linq;

    using Selsatia.BaseSystem.Helper;
    using Selsatia.Service.Configuration.DataObject;
    using Selsatia.Service.Configuration.DataObject.Factory;
    using Selsatia.Service.Configuration.EntityContainer.Batch;
    using Selsatia.Service.Configuration.Event.Args;
    using Selsatia.Service.Configuration.Filter;
    using Selsatia.Service.Configuration.Handler.Request;
    using Selsatia.Service.Configuration.Handler.Request.Parser;
    using Selsatia.Service.Configuration.Handler.Result;
    using Selsatia.Service.Configuration.Service.Batch;
    using Selsatia.Service.Configuration.Xml.Atom;

    using log4net;

    /// <summary>
    ///     Handler class for batch operations.
    /// </summary>
    public class BatchHandler : IHandler
    {
        #region Constants and Fields
        private readonly Func<XElement, IAtomBatchFeed> atomBatchFeedCreator;

        private readonly Func<IAtomBatchFeed, IBatchEntityContainerReader> atomBatchEntityContainerReaderCreator;

        /// <summary>Logger field of the class.</summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(BatchHandler));

        private readonly IBatchService service;

        private readonly IDtoFactory dtoFactory;

        /// <summary>
        /// The event pre processor filter.
        /// </summary>
        private readonly IFilter<IEventCollection> eventPreProcessorFilter;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="BatchHandler" /> class.
        /// </summary>
        /// <param name="atomBatchFeedCreator">
        ///     Delegate used for reconstitutiong an atom batch feed instance.
        /// </param>
        /// <param name="atomBatchEntityContainerReaderCreator">
        ///     Delegate used for reconstitution an entity container reader from a atom batch feed instance.
        /// </param>
        /// <param name="service">
        ///     The service object containing real execution code.
        /// </param>
        /// <param name="dtoFactory">
        ///     The dto factory.
        /// </param>
        /// <param name="eventPreProcessorFilter">
        /// The event pre processor filter.
        /// </param>
        public BatchHandler(Func<XElement, IAtomBatchFeed> atomBatchFeedCreator, Func<IAtomBatchFeed, IBatchEntityContainerReader> atomBatchEntityContainerReaderCreator, IBatchService service, IDtoFactory dtoFactory, IFilter<IEventCollection> eventPreProcessorFilter)
        {
            // Only the two delegates are checked for null; the service, the DTO factory and the
            // filter are stored as given.
            if (atomBatchFeedCreator == null)
            {
                throw new ArgumentNullException("atomBatchFeedCreator");
            }

            if (atomBatchEntityContainerReaderCreator == null)
            {
                throw new ArgumentNullException("atomBatchEntityContainerReaderCreator");
            }

            this.atomBatchFeedCreator = atomBatchFeedCreator;
            this.atomBatchEntityContainerReaderCreator = atomBatchEntityContainerReaderCreator;
            this.service = service;
            this.dtoFactory = dtoFactory;
            this.eventPreProcessorFilter = eventPreProcessorFilter;
        }

        #endregion

        #region Public Methods and Operators
        /// <summary>
        ///     Gets the parser that is able to parse a request parameter from the current <see cref="IHttpRequest" />.
        /// </summary>
        public IRequestParser Parser
        {
            // Parser is always null, as batch handler does not support parameter.
            get
            {
                // Callers must accept a null parser here; the batch is described entirely by the
                // request body.
                return null;
            }
        }

        /// <summary>
        ///     Gets the execution context.
        /// </summary>
        public ExecutionContext ExecutionThread
        {
            get
            {
                // Batch execution always runs on a forked worker thread, unlike the handlers that
                // leave this property at its default value.
                return ExecutionContext.ForkWorkerThread;
            }
        }

        /// <summary>Creates an atom batch feed.</summary>
        /// <param name="httpRequest">The http httpRequest.</param>
        /// <param name="dataObject">The data object.</param>
        /// <param name="parameter"> The parameter. </param>
        /// <returns>The result of the creation operation.</returns>
        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            // The variable is declared outside the try block so the catch can log the parsed feed;
            // it stays null if loading the XML failed.
            XElement atomBatchFeed = null;
            // A body that is not a BinaryDataObject throws here, before the try block, so that
            // error is not turned into a 500 result by the catch below.
            BinaryDataObject binaryDataObject = ThrowExceptionOnInvalidParameter(httpRequest, dataObject);

            try
            {
                IAtomBatchFeed batchFeed;

                // Create an atom batch feed instance from the request body.
                using (var reader = new StreamReader(binaryDataObject.Content))
                {
                    // The whole feed is parsed before the reader is disposed, so nothing read
                    // later depends on the request stream.
                    atomBatchFeed = XElement.Load(reader);
                    batchFeed = this.atomBatchFeedCreator(atomBatchFeed);
                }

                // Create a entity container reader from the atom batch feed instance.
                IBatchEntityContainerReader containerReader = atomBatchEntityContainerReaderCreator(batchFeed);

                // Actual execution is delegated to batch service object.
                IEventCollection allEvents = service.Execute(containerReader, httpRequest.UserName, eventPreProcessorFilter);

                return
                    new Result.Builder.DataHandlerResultBuilder(dtoFactory.Create(allEvents))
                        .WithStatusCode(Result.HandlerResult.StatusOk)
                        .Build();
            }
            catch (Exception e)
            {
                LogException(e, atomBatchFeed);
                return new HandlerResult(e.Message, 500);
            }
        }

        /// <summary>Deletes an atom batch feed.</summary>
        /// <param name="httpRequest">The http request.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The result of the delete operation.</returns>
        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        /// <summary>Reads an atom batch.</summary>
        /// <param name="httpRequest">The httpRequest.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The result of the read operation.</returns>
        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        /// <summary>Updates an atom batch.</summary>
        /// <param name="httpRequest">The http httpRequest.</param>
        /// <param name="dataObject">The data object.</param>
        /// <param name="parameter">An optional parameter.</param>
        /// <returns>The result of the update operation.</returns>
        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        /// <summary>
        /// When the feed has been parsed, its full XML is logged as the message, so a failing batch
        /// can be examined with its content.
        /// </summary>
        private static void LogException(Exception exception, XElement feed)
        {
            if (feed != null)
            {
                Log.Error(feed.ToString(), exception);
            }
            else
            {
                Log.Error("Atom batch execution failed", exception);
            }
        }

        /// <summary>
        /// A null body or a body of any other data object type raises ArgumentNullException naming
        /// dataObject.
        /// </summary>
        private static BinaryDataObject ThrowExceptionOnInvalidParameter(IHttpRequest httpRequest, IDataObject dataObject)
        {
            var binaryDataObject = dataObject as BinaryDataObject;
            if (binaryDataObject == null)
            {
                throw new ArgumentNullException("dataObject");
            }

            return binaryDataObject;
        }
        #endregion
    }
}
