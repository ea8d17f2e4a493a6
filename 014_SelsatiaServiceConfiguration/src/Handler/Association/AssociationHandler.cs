namespace Selsatia.Service.Configuration.Handler.Association
{
    using System;

    using Selsatia.BaseSystem.Helper;
    using Selsatia.BaseSystem.Url;
    using Selsatia.Service.Configuration.Data.DataContext.Pool;
    using Selsatia.Service.Configuration.DataObject;
    using Selsatia.Service.Configuration.DataObject.Factory;
    using Selsatia.Service.Configuration.Handler.Request;
    using Selsatia.Service.Configuration.Handler.Request.Parser;
    using Selsatia.Service.Configuration.Handler.Result;
    using Selsatia.Service.Configuration.Handler.Result.Builder;

    using log4net;

    /// <summary>
    ///     Handler for processing association requests.
    /// </summary>
    public class AssociationHandler : IHandler
    {
        /// <summary>
        ///     Logger field of the class.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AssociationHandler));

        #region Fields

        private readonly IDataContextPool dataContextPool;

        private readonly IDtoFactory dtoFactory;
        #endregion

        #region Construktion

        /// <summary>
        ///     Initializes a new instance of the <see cref="AssociationHandler"/> class.
        /// </summary>
        /// <param name="dataContextPool">
        ///     the data context pool.
        /// </param>
        /// <param name="dtoFactory">
        ///     the dto factory
        /// </param>
        public AssociationHandler(IDataContextPool dataContextPool, IDtoFactory dtoFactory)
        {
            this.dataContextPool = dataContextPool;
            this.dtoFactory = dtoFactory;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the RequestParser instance.
        /// </summary>
        public IRequestParser Parser
        {
            get { return new AssociationRequestParser(); }
        }

        /// <summary>
        ///     Gets the execution context thread.
        /// </summary>
        public ExecutionContext ExecutionThread { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>Creating associations is not supported.</summary>
        /// <param name="httpRequest">The http httpRequest.</param>
        /// <param name="dataObject">The data object.</param>
        /// <param name="parameter"> The parameter. </param>
        /// <returns>The result of the request.</returns>
        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            // Create and Delete throw, while Update returns a method-not-allowed result, so
            // callers see different behaviour for these unsupported verbs.
            throw new NotSupportedException();
        }

        /// <summary>Deleting associations is not supported.</summary>
        /// <param name="httpRequest">The http httpRequest.</param>
        /// <param name="parameter"> The parameter. </param>
        /// <returns>The result of the request.</returns>
        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///     Reads the associations as defined by http httpRequest parameter.
        /// </summary>
        /// <param name="httpRequest">
        ///     The http httpRequest.
        /// </param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///     The result of the request.
        /// </returns>
        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter)
        {
            // A direct cast: a parameter of another type throws InvalidCastException here, outside
            // the try block, so it is neither logged nor turned into a 500 result.
            var requestParameter = (AssociationParameter)parameter;

            // The context is created without undo because this path only reads links; it is given
            // back to the pool in the finally block on every path.
            var dataContext = this.dataContextPool.Factory.CreateWithoutUndo(null);
            try
            {
                // The user name is set before the persistence object is created, which may depend
                // on it.
                dataContext.UserName = httpRequest.UserName;
                var persistence = dataContext.CreateAssociationPersistence();

                // An empty BaseUrl and an empty AssociationUid are passed through unchanged; the
                // parser uses empty strings to mean that no filter was given.
                var associations = persistence.GetAllLinks(requestParameter.BaseUrl, requestParameter.AssociationUid);
                // Links are turned into data objects relative to the service root, not relative to
                // the stored base address.
                var baseUrl = httpRequest.Url.RootUrl;

                IDataObject dataObject = this.dtoFactory.Create(associations, baseUrl);

                return
                    new DataHandlerResultBuilder(dataObject)
                        .WithStatusCode(HandlerResult.StatusOk)
                        .Build();
            }
            catch (Exception e)
            {
                Log.Error(e);
                // Rollback runs before the context is disposed in the finally block, so the
                // context returns in a rolled-back state after a failure.
                dataContext.Rollback();
                return new HandlerResult(e.Message, 500);
            }
            finally
            {
                this.dataContextPool.Factory.DisposeContext(dataContext);
            }
        }

        /// <summary>
        ///     Updating associations is not supported.
        /// </summary>
        /// <param name="httpRequest">The http httpRequest.</param>
        /// <param name="dataObject">The data object.</param>
        /// <param name="parameter"> The parameter. </param>
        /// <returns>The result of the request.</returns>
        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        #endregion
    }
}
