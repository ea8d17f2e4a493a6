/*
 * Mutable holder for the first comparison stage: entity modifications, association modifications
 * and the NothingToCompare flag. The flag stays false and the collections null until set.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison
{
    internal class FirstComparisonStageResult : IFirstComparisonStageResult
    {
        public IDictionary<IKey, EntityModification> EntityModifications { get; set; }

        public bool NothingToCompare { get; set; }

        public IAssociationModifications AssociationModifications { get; set; }
    }
}
