/*
 * Carries the merge action list produced by ContentComparer, exposed through its read-only
 * interface type.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison
{
    internal class ContentComparisonResult : IContentComparisonResult
    {
        public IMergeActionReadonlyList MergeActions { get; set; }
    }
}
