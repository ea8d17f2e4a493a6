/*
 * Result of the content comparison, exposing its merge actions as a read-only list.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison
{
    internal interface IContentComparisonResult
    {
        IMergeActionReadonlyList MergeActions { get; }
    }
}
