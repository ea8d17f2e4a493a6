/*
 * Holds the three hash tables of a merge: last commissioning, running device project and current
 * obvobex project. It also holds two sorting snapshots, plus read-only flags for legacy projects
 * and first-time commissioning.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashTableCollection
{
    internal interface IHashTableCollectorResult
    {
        bool IsLegacyProject { get; }

        IHashTable GetLastCommissioningHash { get; set; }

        IHashTable GetRunningDeviceProjectHash { get; set; }

        IHashTable GetCurrentObvobexProjectHash { get; set; }

        bool FirstTimeCommissioning { get; }

        ILocationChildren GetRunningDeviceSortingSnapshot { get; set; }

        ILocationChildren GetLastCommissioningSortingSnapshot { get; set; }
    }
}
