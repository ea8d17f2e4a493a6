/*
 * Declares the content comparison stage, which follows the first stage. It takes the collected
 * project archive, the collected hash tables, the first stage result and a physical device model,
 * and produces merge actions for the entities whose hashes did not match.
 */
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashTableCollection;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison
{
    internal interface IContentComparer
    {
        IContentComparisonResult CompareHashMismatches(
            IProjectZipCollectorResult projectZipCollectorResult,
            IHashTableCollectorResult hashCollectorResult,
            IFirstComparisonStageResult firstStageResult,
            IPhysicalDeviceModel comparisonResult);
    }
}
