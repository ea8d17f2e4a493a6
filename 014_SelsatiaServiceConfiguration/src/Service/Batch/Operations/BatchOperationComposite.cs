/*
 * Fans one entry out to several batch operations passed to the constructor, handing each the same
 * entry, the same data context and, in the second overload, the same event collection.
 */
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.Event.Args;
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Service.Batch.Operations
{
    public class BatchOperationComposite : IBatchOperation
    {
        private readonly IEnumerable<IBatchOperation> batchOperations;

        /// <summary>
        /// The params array is stored as given, so a caller that passes an array still shares it
        /// with this composite.
        /// </summary>
        public BatchOperationComposite(params IBatchOperation[] batchOperations)
        {
            this.batchOperations = batchOperations;
        }

        public void Execute(IEntry entry, IDataContext dataContext)
        {
            this.batchOperations.Foreach(op => op.Execute(entry, dataContext));
        }

        public void Execute(IEntry entry, IDataContext dataContext, IEventCollection eventCollection)
        {
            this.batchOperations.Foreach(op => op.Execute(entry, dataContext, eventCollection));
        }
    }
}
