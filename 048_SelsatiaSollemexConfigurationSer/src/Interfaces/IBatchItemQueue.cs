/*
 * Internal queue contract for batch items that adds counting, clearing, enqueue, dequeue,
 * enumeration and a separate CleanUp step.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    internal interface IBatchItemQueue : IEnumerable<IBatchItem>
    {
        int Count { get; }

        void Clear();

        IBatchItem Dequeue();

        void Enqueue(IBatchItem batchItem);

        void CleanUp();
    }
}
