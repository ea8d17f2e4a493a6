namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;

    /// <summary>
    /// Keeps the project's associations: the conflicting associations of the device are taken out of the device project.
    /// </summary>
    internal class KeepObvobexAssociationsHandler : IKeepObvobexAssociationsHandler
    {
        private readonly IAssocEntryRemover assocEntryRemover;

        public KeepObvobexAssociationsHandler(IAssocEntryRemover assocEntryRemover)
        {
            this.assocEntryRemover = assocEntryRemover;
        }

        public void Execute(IEnumerable<IAssociationIdentity> associationConflicts)
        {
            foreach (var gdsAssociation in associationConflicts)
            {
                this.assocEntryRemover.RemoveAssocsFromEntries(gdsAssociation);
            }
        }
    }
}
