using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    /// <summary>
    /// Definies a handler for a queue of IComissionItemViewModel
    /// </summary>
    public interface IQueueHandler
    {
        /// <summary>
        /// Returns a queue of ICommissionItemViewModels currently in the queue to be processed
        /// </summary>
        Queue<ICommissioningItemViewModel> QueueItems { get; }

        /// <summary>
        /// Get the current item being processed from the queue
        /// </summary>
        ICommissioningItemViewModel CurrentItem { get; }

        /// <summary>
        /// Enqueue another item to process in the queue
        /// </summary>
        /// <param name="commissioningItem">Commissioning item to process</param>
        Task Enqueue(ICommissioningItemViewModel commissioningItem);
    }
}
