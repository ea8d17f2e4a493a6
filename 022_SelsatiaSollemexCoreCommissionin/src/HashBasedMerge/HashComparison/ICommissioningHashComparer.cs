/*
 * Declares the first comparison stage. It takes the collected project archive and the collected
 * hash tables, and returns the modification of each entity, the association modifications and a
 * nothing-to-compare flag.
 */
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashTableCollection;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison
{
    internal interface ICommissioningHashComparer
    {
        IFirstComparisonStageResult CompareHashTables(
            IProjectZipCollectorResult projectZipCollectorResult,
            IHashTableCollectorResult hashTableCollectorResult);
    }
}
