/*
 * Wraps the classification dictionary built by CommissioningHashComparer. The constructor keeps
 * the given dictionary itself, so later changes to it show through.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison
{
    internal class ComparisonResult : IComparisonResult
    {
        public IDictionary<IKey, EntityModification> EntityModifications { get; }

        public ComparisonResult(IDictionary<IKey, EntityModification> entityDifferences)
        {
            EntityModifications = entityDifferences;
        }
    }
}
