/*
 * Reduces an association to a comparable identity, built either from a configuration-service
 * association link or from an imported association entry. Both sources yield the same three
 * values: a Uaid, the Ids of the linked members, and a key. Equality and hashing ignore the key
 * and the order of the linked Ids. Two identities from different sources therefore match when they
 * carry the same Uaid and the same Ids.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal partial class AssociationIdentity : IAssociationIdentity, IEquatable<IAssociationIdentity>
    {
        public AssociationIdentity(IAssociationLink associationLink, IKeyFactory keyFactory)
        {
            this.Uaid = associationLink.Uaid;
            // Each member is reduced to the Id of its IdObject, so LinkedIds holds plain strings
            // comparable with the Uid values taken from imported entries.
            LinkedIds = associationLink.AssociationMembers.Select(member => member.IdObject).Select(obj => obj.Id)
                .ToList();
            // With no key factory, AssociationKey stays null; equality and hashing never read it.
            this.AssociationKey = keyFactory?.CreateFromAssocId(associationLink.Id);
        }

        public AssociationIdentity(IAssocEntry assoc)
        {
            this.Uaid = assoc.Uaid;
            LinkedIds = assoc.Ends.Select(end => end.Uid).ToList();
            this.AssociationKey = assoc.Key;
        }

        public string Uaid { get; private set; }
        public IKey AssociationKey { get; }
        public System.Collections.Generic.IEnumerable<string> LinkedIds { get; private set; }

        public override string ToString()
        {
            // Sorting keeps the text stable whatever order the source listed the ends in.
            var linkedIdsOrdered = string.Join("<->", LinkedIds.OrderBy(end => end));
            return "AssociationIdentity " + this.Uaid + ":" + linkedIdsOrdered;
        }

        public override bool Equals(object obj)
        {
            // The base check is the default reference equality of object, a shortcut for comparing
            // an instance with itself.
            if (base.Equals(obj))
            {
                return true;
            }

            // Any object that is not an IAssociationIdentity becomes null here and compares
            // unequal.
            return this.Equals(obj as IAssociationIdentity);
        }

        /// <summary>
        /// Equal when Uaid and the set of linked Ids match, in any order.
        /// </summary>
        public bool Equals(IAssociationIdentity other)
        {
            // Sorted sequences are compared element by element, so duplicates count: Ids a, a, b
            // do not equal a, b.
            return other != null && this.Uaid == other.Uaid
                && this.LinkedIds.OrderBy(id => id).SequenceEqual(other.LinkedIds.OrderBy(id => id));
        }

        public override int GetHashCode()
        {
            // Uaid must not be null here, or the hash throws.
            int hashcode = this.Uaid.GetHashCode();
            // Adding the per-Id hashes gives the same sum in any order, which keeps the hash
            // consistent with the order-free Equals.
            this.LinkedIds.ForEach(id => hashcode += id.GetHashCode());
            return hashcode;
        }
    }
}
