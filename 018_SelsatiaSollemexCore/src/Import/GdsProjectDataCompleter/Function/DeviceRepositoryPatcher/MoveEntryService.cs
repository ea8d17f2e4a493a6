/*
 * Moves an association to a new target. It takes the Href of the association's end of the given
 * type as the path to replace. It then passes every association entry among the supplied entries
 * that has the same Uid to the association entry patcher.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.DeviceRepositoryPatcher
{
    internal class MoveEntryService : IMoveEntryService
    {
        private readonly IAssociationEntryPatcher associationEntryPatcher;

        public MoveEntryService(IAssociationEntryPatcher associationEntryPatcher)
        {
            this.associationEntryPatcher = associationEntryPatcher;
        }

        public void UpdateAssociationsToNewTarget(
            IAssocEntry association,
            EntityType associationEndTypeToMove,
            string newTarget,
            IEnumerable<IEntry> entries,
            IPatchResult result)
        {
            // If the association has no end of that type, the conflicting path is null.
            IAssocEndEntry associationEndToChange = association.GetEnd(associationEndTypeToMove);
            MoveAssociationTo(association.Uid, associationEndToChange?.Href, newTarget, entries, result);
        }

        private void MoveAssociationTo(string associationUid, string conflictingPath, string newPath, IEnumerable<IEntry> entries, IPatchResult result)
        {
            // The query is deferred. The patcher changes SelfUrl, the file name and the ends' Href
            // and Uid, but not the association's own Uid, so the filter stays stable while the
            // loop runs.
            var associationsToMove = entries
               .OfType<IAssocEntry>()
               .Where(entry => entry.Uid == associationUid);

            foreach (IAssocEntry association in associationsToMove)
            {
                associationEntryPatcher.Execute(association, conflictingPath, newPath, result);
            }
        }
    }
}
