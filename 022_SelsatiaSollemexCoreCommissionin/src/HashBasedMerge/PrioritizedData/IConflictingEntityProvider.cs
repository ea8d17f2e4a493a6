/*
 * Exposes the keys of the entities that are in conflict.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    public interface IConflictingEntityProvider
    {
        IEnumerable<IKey> Conflicts { get; }
    }
}
