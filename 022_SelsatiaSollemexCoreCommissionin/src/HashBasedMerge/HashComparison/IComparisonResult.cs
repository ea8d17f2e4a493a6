/*
 * Maps each entity key to the way it was modified, expressed as a value of the EntityModification
 * enum.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison
{
    internal interface IComparisonResult
    {
        IDictionary<IKey, EntityModification> EntityModifications { get; }
    }
}
