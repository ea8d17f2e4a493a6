/*
 * Read-only sequence of merge actions, indexed by key, with a check for conflicts.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IMergeActionReadonlyList :IEnumerable<IMergeAction>
    {
        IMergeAction this[IKey key] { get; }
        bool AnyConflicts();

    }
}
