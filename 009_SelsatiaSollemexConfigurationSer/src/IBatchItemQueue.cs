/*
 * Queue of pending batch items with a count, enqueue and dequeue, clearing and cleanup, an
 * optional-predicate Any test and enumeration.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IBatchItemQueue
    {
        int Count { get; }

        void Clear();

        IBatchItem Dequeue();

        void Enqueue(IBatchItem batchItem);

        void CleanUp();

        bool Any(Func<IBatchItem, bool> predicate = null);

        IEnumerable<IBatchItem> GetItems();
    }
}
