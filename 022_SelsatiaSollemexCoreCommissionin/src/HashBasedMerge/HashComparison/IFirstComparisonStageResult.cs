/*
 * Result of the first comparison stage. It holds the modification of each entity key, a
 * nothing-to-compare flag, and the association modifications.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison
{
    internal interface IFirstComparisonStageResult
    {
        IDictionary<IKey, EntityModification> EntityModifications { get; }

        bool NothingToCompare { get; }

        IAssociationModifications AssociationModifications { get; }
    }
}
