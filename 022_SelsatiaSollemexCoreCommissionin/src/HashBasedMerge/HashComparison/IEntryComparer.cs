/*
 * Declares a builder of the first comparison stage result. Besides the collected project archive
 * and hash tables, it also takes an association snapshot service, which the hash table comparer
 * does not.
 */
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashTableCollection;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison
{
    internal interface IEntryComparer
    {
        IFirstComparisonStageResult Create(
            IProjectZipCollectorResult projectZipCollectorResult,
            IHashTableCollectorResult hashTableCollectorResult,
            IAssociationSnapshotService snapshotService);
    }
}
