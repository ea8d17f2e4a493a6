using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    internal interface IAssociationConflict
    {
        /// <summary>
        /// The same association as seen from the two sides of the merge, gds and obvobex.
        /// </summary>
        IAssociationIdentity GdsAssociation { get; set; }

        IAssociationIdentity ObvobexAssociation { get; set; }
    }
}
