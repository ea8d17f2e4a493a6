/*
 * Maps each association identity to its AssociationModification and can be enumerated as pairs.
 * Added-by-GDS and deleted-by-OBVOBEX associations are also exposed as separate lists.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IAssociationModifications : IEnumerable<KeyValuePair<IAssociationIdentity, AssociationModification>>
    {
        IEnumerable<IAssociationIdentity> AddedByGds { get; }
        IEnumerable<IAssociationIdentity> DeletedByObvobex { get; }

        AssociationModification this[IAssociationIdentity item] { get; }

        bool Contains(IAssociationIdentity association);
    }
}
