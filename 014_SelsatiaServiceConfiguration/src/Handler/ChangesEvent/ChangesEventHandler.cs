namespace Selsatia.Service.Configuration.Handler.ChangesEvent
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BaseSystem.ExtensionMethods;
    using BaseSystem.Helper;
    using BaseSystem.Url;
    using Event.Args;
    using Event.Collector;
    using Event.Extended;
    using Handler.Request;
    using Handler.Request.Parser;
    using DataObject;
    using DataObject.Factory;
    using Handler.Result;
    using Handler.Result.Builder;
    using ChangesEvent.Parameter;
    using Assembler.ChangeEvent;
    using Service.ChangesEvent;
    using Service.ChangesEvent.Trigger;

    /// <summary>
    /// This event handler delivers created, moved, changed and modified resources.
    /// The triggers are defined by the client. 
    /// This is the data structure from the <see cref="ChangesEventHandler"/>:
    /// <example><![CDATA[<Url StartTimestamp='' EndTimestamp=''>
    /// <Uri/>
    /// <Triggers>
    ///     <Trigger Url="http://203.0.113.10:80/rest/state/" Recursive="True" />
    /// </Triggers>
    /// </Url>
    /// ]]>
    /// </example>
    /// <para>
    /// The <see cref="ChangesEventHandler"/> sends all buffered events since the timestamp of the request.
    /// </para>
    /// </summary>
    /// <remarks>
    /// There must be only one instance of this handler and the instance must managed by IOC!
    /// </remarks>
    public class ChangesEventHandler : IHandler, IDisposable
    {
        #region Static Fields and Constants

        /// <summary>
        /// Contains the logger instance of this class.
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ChangesEventHandler));

        #endregion
        #region Fields

        /// <summary>
        /// Contains the buffer for events.
        /// </summary>
        private readonly Service.ChangesEvent.IEventBuffer eventBuffer;

        /// <summary>
        /// Contains a resource changedEvent instance.
        /// </summary>
        private readonly IEvent<IEventCollection> resourceChangedEvent;

        /// <summary>
        /// Contains a event trigger creator.
        /// </summary>
        private readonly ITriggerCreator triggerCreator;

        /// <summary>
        /// Contains a data transfer object factory.
        /// </summary>
        private readonly IDtoFactory dtoFactory;

        /// <summary>
        /// Contains a http request parser.
        /// </summary>
        private readonly IRequestParser requestParser;

        /// <summary>
        /// Contains a data object factory.
        /// </summary>
        private readonly IChangesEventDocumentFactory documentFactory;

        /// <summary>
        /// Contains a mutex object for the list of <see cref="suspendedRequests"/>.
        /// </summary>
        private readonly object handlerCreateMutex = new object();

        /// <summary>
        /// Contains a list of suspended (long polling) requests.
        /// </summary>
        private readonly IList<SubscribeItem> suspendedRequests = new List<SubscribeItem>();

        #endregion
        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangesEventHandler"/> class.
        /// </summary>
        /// <param name="resourceChangedEvent">The resource change event</param>
        /// <param name="triggerCreator">The event trigger creator.</param>
        /// <param name="dtoFactory">The data transfer factory.</param>
        /// <param name="requestParser">The request parser instance.</param>
        /// <param name="documentFactory">The data object factory instance.</param>
        /// <param name="eventBuffer">The buffer for events</param>
        public ChangesEventHandler(IEvent<IEventCollection> resourceChangedEvent, ITriggerCreator triggerCreator,
            IDtoFactory dtoFactory, IRequestParser requestParser, IChangesEventDocumentFactory documentFactory, IEventBuffer eventBuffer)
        {
            if (resourceChangedEvent == null)
            {
                throw new ArgumentNullException("resourceChangedEvent");
            }

            if (triggerCreator == null)
            {
                throw new ArgumentNullException("triggerCreator");
            }

            if (dtoFactory == null)
            {
                throw new ArgumentNullException("dtoFactory");
            }

            if (requestParser == null)
            {
                throw new ArgumentNullException("requestParser");
            }

            if(documentFactory == null)
            {
                throw new ArgumentNullException("documentFactory");
            }

            if (eventBuffer == null)
            {
                throw new ArgumentNullException("eventBuffer");
            }

            // subscribe event
            resourceChangedEvent.Subscribe(this.ResourceChangedEventHandler);

            this.resourceChangedEvent = resourceChangedEvent;
            this.triggerCreator = triggerCreator;
            this.dtoFactory = dtoFactory;
            this.requestParser = requestParser;
            this.documentFactory = documentFactory;
            this.eventBuffer = eventBuffer;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the thread on that the handler must be executed.
        /// </summary>
        public ExecutionContext ExecutionThread
        {
            // Create may suspend the request, so the handler runs on a forked worker thread rather
            // than the caller's.
            get { return ExecutionContext.ForkWorkerThread; }
        }

        /// <summary>
        /// Gets an instance of IHttpParameterParser.
        /// </summary>
        public IRequestParser Parser
        {
            get { return this.requestParser; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// This method returns the buffered changes or registers the request until a triggered change occurs.
        /// </summary>
        /// <param name="httpRequest">The <see cref="IHttpRequest"/>equest.</param>
        /// <param name="dataObject">The <see cref="IDataObject"/> to create.</param>
        /// <param name="parameter">The additional parameter.</param>
        /// <returns>
        /// The <see cref="HandlerResult"/>.
        /// </returns>
        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            // Lock the create mehod, to handle registing and buffered events in an exclusiv way.
            // After the changed event is fired, the new registerd request already get the current changes and will not handled twice!
            // Otherwise it could be handled three times.

            var handlerParameter = (ChangesEventRequestParameter)parameter;
            // ToList runs the lazy CreateTrigger once, outside the lock. The same trigger
            // instances are then used for the buffer check and stored with the suspended request.
            var triggers = this.CreateTrigger(handlerParameter).ToList();

            // Checking the buffer and registering happen under the same lock that
            // HandleEventCollection holds while it buffers and notifies. A change therefore either
            // reaches the buffer before this check or reaches this request after it is registered,
            // never both and never neither.
            lock (this.handlerCreateMutex)
            {
                // If the last changed time is provided in the request, then look in the buffer for triggered changes
                if (handlerParameter.StartTimestamp.HasValue)
                {
                    // A request without StartTimestamp never sees buffered changes and always
                    // waits for the next matching live change.
                    var bufferedChanges = GetNewerChanges(handlerParameter.StartTimestamp.Value, triggers);

                    // Null means no buffered change newer than the timestamp matched a trigger, so
                    // the request falls through and is suspended.
                    if (bufferedChanges != null)
                    {
                        return bufferedChanges;
                    }
                }

                // register event trigger
                this.suspendedRequests.Add(new SubscribeItem(httpRequest.StartAsync(), triggers));
                
                // suspend the async handling
                return null;
            }
        }

        /// <summary>
        /// Results are sorted newest first, so GetNewerChanges can take First() as the latest
        /// timestamp. With an empty trigger list nothing matches.
        /// </summary>
        private static IEnumerable<KeyValuePair<DateTime, EventBufferItem>> GetEventsWhereTriggerMatch(IEnumerable<IResourceChangedEventTrigger> triggers, IEnumerable<KeyValuePair<DateTime, EventBufferItem>> newerItems)
        {
            return (from kvp
                        in newerItems
                    where
                        triggers
                            .Any(t => t.Match(kvp.Value.Event))
                    orderby
                        kvp.Key descending
                    select kvp)
                .ToList();
        }

        /// <summary>
        /// Deleting is not allowed.
        /// </summary>
        /// <param name="httpRequest">The <see cref="IHttpRequest"/>equest.</param>
        /// <param name="parameter">The additional parameter.</param>
        /// <returns>
        /// The <see cref="HandlerResult"/>.
        /// </returns>
        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        /// <summary>
        /// Reading is not allowed.
        /// </summary>
        /// <param name="httpRequest">The <see cref="IHttpRequest"/>.</param>
        /// <param name="parameter">The additional parameter.</param>
        /// <returns>
        /// The <see cref="HandlerResult"/>.
        /// </returns>
        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        /// <summary>
        /// Updating is not allowed.
        /// </summary>
        /// <param name="httpRequest">The <see cref="IHttpRequest"/>equest.</param>
        /// <param name="dataObject">The <see cref="IDataObject"/> to update.</param>
        /// <param name="parameter">The additional parameter.</param>
        /// <returns>
        /// The <see cref="HandlerResult"/>.
        /// </returns>
        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        /// <summary>
        /// Dispose the handler including event subscription.
        /// </summary>
        public void Dispose()
        {
            // This disposes the shared event object. Suspended requests still in the list are not
            // answered here.
            this.resourceChangedEvent.Dispose();
        }

        /// <summary>
        /// Create event triggers from the <paramref name="parameter"/> url.
        /// </summary>
        /// <param name="parameter">The request parameter.</param>
        /// <returns>A list of triggers.</returns>
        private IEnumerable<IResourceChangedEventTrigger> CreateTrigger(ChangesEventRequestParameter parameter)
        {
            foreach (var requestTrigger in parameter.Triggers)
            {
                // Each trigger URL is parsed when the sequence is enumerated, so a malformed URL
                // throws there, in Create.
                yield return this.triggerCreator.Create(RestUri.FromUri(requestTrigger.Url), requestTrigger.Recursive);
            }
        }

        /// <summary>
        /// The event handler.
        /// </summary>
        /// <param name="eventId">The event id.</param>
        /// <param name="eventCollections">The event collection list.</param>
        private void ResourceChangedEventHandler(IEventId eventId, IEnumerable<IEventCollection> eventCollections)
        {
            foreach (var eventCollection in eventCollections)
            {
                this.HandleEventCollection(eventCollection);
            }
        }

        /// <summary>
        /// Buffering and notification share the request lock so that Create can't slip in between
        /// them. Exceptions are logged and swallowed, so one failing collection doesn't stop the
        /// remaining collections in the loop.
        /// </summary>
        private void HandleEventCollection(IEventCollection eventCollection)
        {
            try
            {
                lock (this.handlerCreateMutex)
                {
                    this.eventBuffer.HandleEvents(eventCollection);
                    this.NotifyListeners(eventCollection);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Notify all listeners which trigger the event.
        /// </summary>
        /// <param name="eventCollection">A collection events.</param>
        private void NotifyListeners(IEventCollection eventCollection)
        {
            // Make time consistent, because event contains o.Modified.AsUniversalTime() but o.LastModified is the remote timestamp!
            var changes = (from arg in eventCollection
                           orderby arg.ChangedTime.ToUniversalTime()
                           select arg).ToList();
            // Last() throws on an empty collection. That exception is caught and logged in
            // HandleEventCollection. The timestamp comes from the latest change in the whole
            // collection, even when a request matched only earlier ones.
            var lastTimestamp = changes.Last().ChangedTime;

            // The loop walks a copy because matched items are removed from the list inside it.
            foreach (var item in this.suspendedRequests.ToList())
            {
                var triggerdChanges = (from eventArg in changes
                                       where
                                           item.Triggers.Any(trigger => trigger.Match(eventArg))
                                       select eventArg).ToList();

                if (triggerdChanges.Any())
                {
                    triggerdChanges.Foreach(arg => ChangesEventHandler.Log.Debug($"Fire change event: {arg.GetType().ToString()} {arg.Url}"));
                    // This cast assumes every collection raised by the event also implements
                    // IEventCollector. Otherwise it throws and the remaining requests are not
                    // notified.
                    var document = this.documentFactory.Create(triggerdChanges, lastTimestamp, ((IEventCollector)eventCollection).Source);
                    var dataObject = this.dtoFactory.Create(document);

                    var handlerResult = new DataHandlerResultBuilder(dataObject)
                        .WithStatusCode(200)
                        .Build();

                    if (!item.RequestContext.SendResponse(handlerResult))
                    {
                        Log.Debug("Response could not be sent to suspended client request!");
                    }

                    // The request is removed even when sending failed, so a lost client is not
                    // retried or kept.
                    this.suspendedRequests.Remove(item);
                }
            }
        }

        private HandlerResult GetNewerChanges(DateTime starttimestamp, IEnumerable<IResourceChangedEventTrigger> triggers)
        {
            // The buffer compares strictly newer than the start timestamp. A client that passes
            // back the last timestamp it received therefore doesn't get that change again.
            var newerItems = this.eventBuffer.GetNewerThan(starttimestamp).ToList();

            if (newerItems.Any())
            {
                newerItems = GetEventsWhereTriggerMatch(triggers, newerItems)
                    .ToList();

                if (newerItems.Any())
                {
                    // This is the newest matching entry, because GetEventsWhereTriggerMatch sorts
                    // descending. Example: matches at 10:05 and 10:02 give 10:05.
                    var lastTimestamp = newerItems.First().Key;
                    // The document is marked UndoRedo if any single matching item came from undo
                    // or redo, and User otherwise.
                    var document = new ChangesEventDocument(newerItems.Select(kvp => kvp.Value.Event), newerItems.Any(item => item.Value.Source.Equals(EventSource.UndoRedo)) ? EventSource.UndoRedo : EventSource.User, lastTimestamp);

                    return new DataHandlerResultBuilder(this.dtoFactory.Create(document))
                        .WithStatusCode(200)
                        .Build();
                }
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Pairs a started async request with the triggers it waits for. Both are required
        /// non-null.
        /// </summary>
        private class SubscribeItem
        {
            public SubscribeItem(IRequestContext requestContext, IEnumerable<IResourceChangedEventTrigger> eventTriggers)
            {
                if (requestContext == null)
                {
                    throw new ArgumentNullException("requestContext");
                }
                if (eventTriggers == null)
                {
                    throw new ArgumentNullException("eventTriggers");
                }
                RequestContext = requestContext;
                Triggers = eventTriggers;
            }

            public IRequestContext RequestContext { get; private set; }
            public IEnumerable<IResourceChangedEventTrigger> Triggers { get; private set; }
        }
    }
}
