/*
 * Builds an ISortingSnapshotService from two ILocationChildren snapshots, the last commissioning's
 * first and the running device's second.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Sorting
{
    internal interface ISortingSnapshotServiceFactory
    {
        ISortingSnapshotService Create(ILocationChildren lastCommissioningSortingSnapshot, ILocationChildren runningDeviceSortingSnapshot);
    }
}
