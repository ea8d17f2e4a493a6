using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Sorting
{
    internal class SortingSnapshotServiceFactory : ISortingSnapshotServiceFactory
    {
        /// <summary>
        /// Creates a service holding the given last-commissioning and running-device snapshots as
        /// passed, with no copying or null checks; argument order matters, since both have the same
        /// type.
        /// </summary>
        public ISortingSnapshotService Create(ILocationChildren lastCommissioningSortingSnapshot, ILocationChildren runningDeviceSortingSnapshot)
        {
            return new SortingSnapshotService()
                   {
                       LastCommissioningSortingSnapshot = lastCommissioningSortingSnapshot,
                       RunningDeviceSortingSnapshot = runningDeviceSortingSnapshot
                   };
        }
    }
}
