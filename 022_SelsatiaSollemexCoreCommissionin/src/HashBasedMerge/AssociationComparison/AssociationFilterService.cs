namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    using System.Collections.Generic;

    /// <summary>
    /// Runs every association end check, each of which removes the associations whose ends are gone.
    /// </summary>
    internal class AssociationFilterService : IAssociationFilterService
    {
        private readonly IEnumerable<IAssociationEndCheck> associationEndChecks;

        public AssociationFilterService(IEnumerable<IAssociationEndCheck> associationEndChecks)
        {
            this.associationEndChecks = associationEndChecks;
        }

        public void RemoveDeletedAssocs()
        {
            foreach (var associationEndCheck in this.associationEndChecks)
            {
                associationEndCheck.Execute();
            }
        }
    }
}
