/*
 * Gives access to two sorting snapshots, the last commissioning one and the running device one.
 * Both are looked up through the ILocationChildren indexer using the location key's Id string.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Sorting
{
    internal class SortingSnapshotService : ISortingSnapshotService
    {
        public ILocationChildren LastCommissioningSortingSnapshot { get; internal set; }
        public ILocationChildren RunningDeviceSortingSnapshot { get; internal set; }

        public IEnumerable<ISortableLocatableItem> GetAppEntities(IKey locationKey)
        {
            return RunningDeviceSortingSnapshot[locationKey.Id];
        }

        public IEnumerable<ISortableLocatableItem> GetLastCommissioningEntities(IKey locationKey)
        {
            return LastCommissioningSortingSnapshot[locationKey.Id];
        }
    }
}
