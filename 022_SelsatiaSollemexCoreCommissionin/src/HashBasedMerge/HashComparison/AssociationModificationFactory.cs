namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;

    /// <summary>
    /// Compares the associations of the device (GDS), of the project (Obvobex) and of the last commissioning:
    /// an association present on one side only was added there, one missing on one side only was deleted there.
    /// </summary>
    internal class AssociationModificationFactory : IAssociationModificationFactory
    {
        public IAssociationModifications Create(ISnapshot gdsAssociations, ISnapshot lastCommissioningSnapshot, ISnapshot obvobexAssociations)
        {
            var gds = new HashSet<IAssociationIdentity>(gdsAssociations ?? Enumerable.Empty<IAssociationIdentity>());
            var obvobex = new HashSet<IAssociationIdentity>(obvobexAssociations ?? Enumerable.Empty<IAssociationIdentity>());
            var last = new HashSet<IAssociationIdentity>(lastCommissioningSnapshot ?? Enumerable.Empty<IAssociationIdentity>());
            var modifications = new Dictionary<IAssociationIdentity, AssociationModification>();

            foreach (var association in gds.Union(obvobex).Union(last))
            {
                var modification = GetModification(last.Contains(association), gds.Contains(association), obvobex.Contains(association));
                if (modification.HasValue)
                {
                    modifications.Add(association, modification.Value);
                }
            }

            return new AssociationModifications(modifications);
        }

        /// <summary>
        /// Null when the association stands on all three sides, i.e. nothing changed.
        /// </summary>
        private static AssociationModification? GetModification(bool inLast, bool inGds, bool inObvobex)
        {
            if (inLast)
            {
                if (inGds && inObvobex)
                {
                    return null;
                }

                return inGds ? AssociationModification.DeletedByObvobex
                    : inObvobex ? AssociationModification.DeletedByGds
                    : AssociationModification.EquallyDeleted;
            }

            return inGds && inObvobex ? AssociationModification.EquallyAdded
                : inGds ? AssociationModification.AddedByGds
                : AssociationModification.AddedByObvobex;
        }

        private class AssociationModifications : IAssociationModifications
        {
            private readonly IDictionary<IAssociationIdentity, AssociationModification> modifications;

            public AssociationModifications(IDictionary<IAssociationIdentity, AssociationModification> modifications)
            {
                this.modifications = modifications;
            }

            public IEnumerable<IAssociationIdentity> AddedByGds => this.With(AssociationModification.AddedByGds);

            public IEnumerable<IAssociationIdentity> DeletedByObvobex => this.With(AssociationModification.DeletedByObvobex);

            public AssociationModification this[IAssociationIdentity item] => this.modifications[item];

            public bool Contains(IAssociationIdentity association) => association != null && this.modifications.ContainsKey(association);

            public IEnumerator<KeyValuePair<IAssociationIdentity, AssociationModification>> GetEnumerator() => this.modifications.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

            private IEnumerable<IAssociationIdentity> With(AssociationModification modification)
            {
                return this.modifications.Where(pair => pair.Value == modification).Select(pair => pair.Key);
            }
        }
    }
}
