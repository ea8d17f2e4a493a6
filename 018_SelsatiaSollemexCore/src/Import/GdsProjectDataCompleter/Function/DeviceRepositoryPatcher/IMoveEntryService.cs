using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.DeviceRepositoryPatcher
{
    /// <summary>
    /// Redirects the association end of the given entity type to a new target, given the full entry
    /// list and a patch result.
    /// </summary>
    internal interface IMoveEntryService
    {
        void UpdateAssociationsToNewTarget(IAssocEntry association, EntityType associationEndTypeToMove, string newTarget, IEnumerable<IEntry> entries, IPatchResult result);
    }
}
