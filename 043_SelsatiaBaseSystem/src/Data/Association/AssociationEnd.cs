/*
 * One end of an association: an entity key, a required uri and an optional sort index.
 */
using System;

namespace Selsatia.BaseSystem.Data.Association
{
    public class AssociationEnd : IEquatable<AssociationEnd>
    {
        public AssociationEnd(EntityKey id, string uri, string sortIndex)
        {
            if (id == null) throw new ArgumentNullException("id");
            if (uri == null) throw new ArgumentNullException("uri");

            Id = id;
            Uri = uri;
            SortIndex = sortIndex;
        }

        public string SortIndex { get; private set; }

        public EntityKey Id { get; private set; }

        public string Uri { get; private set; }

        /// <summary>
        /// Equality and the hash code compare only Id.Value, so two ends with different uri or sort
        /// index but the same key are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The same reference short-circuits to true; any object that is not an AssociationEnd,
            // including null, is unequal.
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var end = obj as AssociationEnd;

            if (end == null)
            {
                return false;
            }

            return Equals(end);
        }

        public override int GetHashCode()
        {
            return Id.Value.GetHashCode();
        }

        public bool Equals(AssociationEnd other)
        {
            return Id.Value.Equals(other.Id.Value);
        }
    }
}
