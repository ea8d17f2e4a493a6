/*
 * Read-only view of an association: its key, uid, ends and removability.
 */
using System.Collections.Generic;

namespace Selsatia.BaseSystem.Data.Association
{
    public interface IAssociation
    {
        EntityKey Id { get; }
        IEnumerable<AssociationEnd> Ends { get; }
        string AssociationId { get; }
        bool Removable { get; }
    }
}
