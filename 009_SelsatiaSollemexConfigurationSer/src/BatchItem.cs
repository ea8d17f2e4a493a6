using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// A <see cref="BatchItem"/> represents an item of batch list. 
    /// </summary>
    public class BatchItem : IBatchItem
    {
        /// <summary>
        /// URI to which this batch item wants to communicate.
        /// </summary>
        public string BatchUri { get; set; }

        /// <summary>
        /// Model to be persisted in batch
        /// </summary>
        public IServiceObject Model { get; set; }

        /// <summary>
        /// Gets or sets the type of the <see cref="Model"/> helps to create a proper SyndicationFeed.
        /// </summary>
        public OperationType OperationType { get; set; }

        /// <summary>
        /// Check if <see cref="Model"/> should be send to the server.
        /// </summary>
        /// <returns></returns>
        public bool ModelHasChanges()
        {
            // Only updates of models that support specific eventing can be skipped, and only when
            // they also implement IDeferredPropertyEventing and report no changes. Creates,
            // deletes and all other models are always sent.
            if (OperationType.Equals(OperationType.UpdateEntity) && Model is ISupportSpecificEventing)
            {
                var propertyEventing = Model as IDeferredPropertyEventing;
                if (propertyEventing != null)
                {
                    return propertyEventing.HasChanges();
                }
            }

            return true;
        }
    }
}
