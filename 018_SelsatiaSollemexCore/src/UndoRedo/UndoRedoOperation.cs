/*
 * Performs an undo or redo step by sending the entry's OperationLink through the current service
 * provider. The resulting response is passed to the object cache's ExecuteServiceRequest.
 */
using System;
using System.Globalization;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.UndoRedo;

namespace Selsatia.Sollemex.Core.UndoRedo
{
    public class UndoRedoOperation : IUndoRedoOperation
    {
        private readonly IObjectCacheFacade objectCache;
        private readonly ICurrentSelectedServiceProvider currentSelectedServiceProvider;

        public UndoRedoOperation(IObjectCacheFacade objectCache, ICurrentSelectedServiceProvider serviceProvider)
        {
            // Only objectCache is checked; serviceProvider is stored as given.
            if (objectCache == null)
            {
                throw new ArgumentNullException(string.Format(CultureInfo.InvariantCulture, "objectCache"));
            }

            this.objectCache = objectCache;
            currentSelectedServiceProvider = serviceProvider;
        }

        public void Execute(IUndoRedoModel model)
        {
            var serviceResponse = currentSelectedServiceProvider.Create(model.OperationLink);

            // Create must run first, because its response is the input for the cache request.
            objectCache.ExecuteServiceRequest(serviceResponse);
        }
    }
}
