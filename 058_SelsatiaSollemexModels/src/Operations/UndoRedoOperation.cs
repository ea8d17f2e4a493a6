namespace Selsatia.Sollemex.Models.Operations
{
    using System;
    using System.Globalization;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// UndoRedo Base Operation
    /// executes the operation link of the UndoRedo Response Model
    /// on the currently selected service.
    /// </summary>   
    public class UndoRedoOperation : IUndoRedoOperation
    {
        /// <summary>
        /// Cache Interface
        /// </summary>
        private readonly IObjectCacheFacade objectCache;

        /// <summary>
        /// The current selected service provider
        /// </summary>
        private readonly ICurrentSelectedServiceProvider currentSelectedServiceProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoRedoOperation"/> class.
        /// </summary>
        /// <param name="objectCache">The object cache.</param>
        /// <param name="serviceProvider">The service provider.</param>
        public UndoRedoOperation(IObjectCacheFacade objectCache, ICurrentSelectedServiceProvider serviceProvider)
        {
            // Only the cache is checked here. A missing service provider surfaces only when
            // Execute casts it.
            if (null == objectCache)
            {
                throw new ArgumentNullException(string.Format(CultureInfo.InvariantCulture, "objectCache"));
            }

            this.objectCache = objectCache;
            this.currentSelectedServiceProvider = serviceProvider;
        }

        /// <summary>
        /// Executes the undo redo operation
        /// </summary>
        /// <param name="model">Model to execute</param>
        public void Execute(IDynamicModel model)
        {
            Uri operationLink;
            // The provider must also implement IServiceConnector; otherwise this cast throws
            // InvalidCastException before any request is sent.
            IServiceConnector serviceConnector = (IServiceConnector)this.currentSelectedServiceProvider;
            IServiceResponse undoRedoResponse;

            // The model must carry an OperationLink member. RelativeOrAbsolute accepts both a
            // relative link and a full link.
            operationLink = new Uri(model.GetMember("OperationLink").ToString(), UriKind.RelativeOrAbsolute);
            // The request runs against the connector first. Its response is then handed to the
            // cache, so the cache reflects the undone or redone state.
            undoRedoResponse = serviceConnector.Create(operationLink);
            this.objectCache.ExecuteServiceRequest(undoRedoResponse);
        }
    }
}
