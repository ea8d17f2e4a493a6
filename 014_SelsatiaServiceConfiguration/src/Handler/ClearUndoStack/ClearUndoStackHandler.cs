namespace Selsatia.Service.Configuration.Handler.ClearUndoStack
{
    using System.Linq;

    using Selsatia.BaseSystem.Data;
    using Selsatia.Service.Configuration.Data.DataContext;
    using Selsatia.Service.Configuration.DataObject;
    using Selsatia.Service.Configuration.DataObject.Factory;
    using Selsatia.Service.Configuration.Event.Args;
    using Selsatia.Service.Configuration.Event.Args.Builder;
    using Selsatia.Service.Configuration.Event.Extended;
    using Selsatia.Service.Configuration.Handler.Request;
    using Selsatia.Service.Configuration.Handler.Request.Parser;
    using Selsatia.Service.Configuration.Handler.Result;
    using Selsatia.Service.Configuration.Handler.Result.Builder;

    /// <summary>
    ///     Handler for processing clear undo stack requests.
    /// </summary>
    public class ClearUndoStackHandler : IHandler
    {
        #region Fields

        private readonly IDtoFactory dtoFactory;

        private readonly IEventFactory<IEventCollection> eventFactory;

        private readonly IDataContextFactory dataContextFactory;

        #endregion

        #region Construktion

        /// <summary>
        ///     Initializes a new instance of the <see cref="ClearUndoStackHandler"/> class.
        /// </summary>
        /// <param name="dataContextFactory">
        ///     The data context factory.
        /// </param>
        /// <param name="dtoFactory">
        ///     The DTO factory.
        /// </param>
        /// <param name="eventFactory">
        ///     The event factory.
        /// </param>
        public ClearUndoStackHandler(
            IDataContextFactory dataContextFactory,
            IDtoFactory dtoFactory,
            IEventFactory<IEventCollection> eventFactory)
        {
            this.dataContextFactory = dataContextFactory;
            this.dtoFactory = dtoFactory;
            this.eventFactory = eventFactory;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets a parser that is able to parse a request parameter from the current <see cref="IHttpRequest"/>.
        /// </summary>
        public IRequestParser Parser
        {
            get { return new ClearUndoStackRequestParser(); }
        }

        /// <summary>
        ///     Gets the execution context thread.
        /// </summary>
        public ExecutionContext ExecutionThread { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        ///     Clears the undo stack of the project given by the parameter.
        /// </summary>
        /// <param name="httpRequest">
        ///     The http httpRequest.
        /// </param>
        /// <param name="dataObject">
        ///     The data object.
        /// </param>
        /// <param name="parameter">
        ///     The parameter.
        /// </param>
        /// <returns>
        ///     The resulting events as a dataObject.
        /// </returns>
        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            // Any parameter that is not a ClearUndoStackParameter, including null, is rejected
            // with status 500 before a data context is created or any event scope is opened.
            var clearUndoStackParameter = parameter as ClearUndoStackParameter;
            if (clearUndoStackParameter == null)
            {
                return new HandlerResult("Illegal parameter for clear undo stack operation.", 500);
            }

            using (var eventScope = this.eventFactory.GetEvent())
            {
                // The collection is handed to the data context before the stack is cleared, so
                // events raised by clearing the undo stack land in this same collection and are
                // tagged with the UndoRedo source.
                var allEvents = new EventCollectionBuilder().WithSource(EventSource.UndoRedo).Build();
                IDataContext dataContext = this.dataContextFactory.CreateWithUndo(new EntityKeyString(clearUndoStackParameter.ProjectId), allEvents);

                // Clearing has to happen after the context is bound to allEvents; otherwise the
                // resulting events would not be captured for publishing or for the response.
                dataContext.UndoStack.ClearUndoStack();

                // Publishing is skipped when clearing produced no events, but the response is
                // still built from the collection, so the client receives an empty result with
                // status OK.
                if (allEvents.Any())
                {
                    eventScope.Publish(allEvents);
                }

                // The response is built inside the event scope, so the scope is disposed only
                // after the result has been built.
                return new DataHandlerResultBuilder(this.dtoFactory.Create(allEvents)).WithStatusCode(HandlerResult.StatusOk).Build();
            }
        }

        /// <summary>
        ///     Not supported for this handler.
        /// </summary>
        /// <param name="httpRequest">
        ///     The http httpRequest.
        /// </param>
        /// <param name="parameter">
        ///     The parameter.
        /// </param>
        /// <returns>
        ///     A method not allowed result.
        /// </returns>
        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        /// <summary>
        ///     Not supported for this handler.
        /// </summary>
        /// <param name="httpRequest">
        ///     The http httpRequest.
        /// </param>
        /// <param name="parameter">
        ///     The parameter.
        /// </param>
        /// <returns>
        ///     A method not allowed result.
        /// </returns>
        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        /// <summary>
        ///     Not supported for this handler.
        /// </summary>
        /// <param name="httpRequest">
        ///     The http httpRequest.
        /// </param>
        /// <param name="dataObject">
        ///     The data object.
        /// </param>
        /// <param name="parameter">
        ///     The parameter.
        /// </param>
        /// <returns>
        ///     A method not allowed result.
        /// </returns>
        public Result.HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        #endregion
    }
}
