namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Removes the location associations of functions (ChannelView) that the device added but whose ends the merge deletes.
    /// </summary>
    internal class LocationChannelViewEndCheck : IAssociationEndCheck
    {
        private static readonly TypeConverter QualifiedNameConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));
        private readonly Lazy<IAssociationModifications> associationModifications;
        private readonly IAssociationEndVerification associationEndVerification;
        private readonly IAssocEntryRemover assocEntryRemover;

        public LocationChannelViewEndCheck(IRuntimeScope scope, IAssociationEndVerification associationEndVerification, IAssocEntryRemover assocEntryRemover)
        {
            this.associationModifications = new Lazy<IAssociationModifications>(scope.Resolve<IAssociationModifications>);
            this.associationEndVerification = associationEndVerification;
            this.assocEntryRemover = assocEntryRemover;
        }

        public void Execute()
        {
            foreach (var association in this.associationModifications.Value.AddedByGds
                .Where(association => QualifiedName.ChannelViews.Equals(QualifiedNameConverter.ConvertFromString(association.Uaid)))
                .Where(this.associationEndVerification.EndDeleted)
                .ToList())
            {
                this.assocEntryRemover.RemoveAssocsFromEntries(association);
            }
        }
    }
}
