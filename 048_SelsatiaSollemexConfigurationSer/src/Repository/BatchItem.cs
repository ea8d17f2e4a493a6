using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
    /// <summary>
    /// One queued operation of a batch: the target address, the model it carries and what to do
    /// with it.
    /// </summary>
    public class BatchItem 
    {
        /// <summary>
        /// The Absolute URI
        /// </summary>
        public Uri BatchUri { get; set; }

        /// <summary>
        /// The LI model
        /// </summary>
        public IServiceObject Model { get; set; }

        /// <summary>
        /// The operation type
        /// </summary>
        public OperationType OperationType { get; set; }
    }
}
