/*
 * Immutable association record between exactly two ends, identified by an entity key and an
 * association uid.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.BaseSystem.Data.Association
{
    public class Association : IAssociation
    {
        /// <summary>
        /// Rejects a null id, a null uid or a null end; removable defaults to true.
        /// </summary>
        public Association(EntityKey id, string associationUid, AssociationEnd end1, AssociationEnd end2, bool removable = true)
        {
            if (id == null) throw new ArgumentNullException("id");
            if (associationUid == null) throw new ArgumentNullException("associationUid");
            if (end1 == null) throw new ArgumentNullException("end1");
            if (end2 == null) throw new ArgumentNullException("end2");

            Id = id;
            AssociationId = associationUid;
            // Ends keeps end1 before end2, and nothing stops both from being equal ends.
            Ends = new List<AssociationEnd> { end1, end2 };
            Removable = removable;
        }

        public bool Removable { get; private set; }

        public EntityKey Id { get; private set; }

        public string AssociationId { get; private set; }

        public IEnumerable<AssociationEnd> Ends { get; private set; }
    }
}
