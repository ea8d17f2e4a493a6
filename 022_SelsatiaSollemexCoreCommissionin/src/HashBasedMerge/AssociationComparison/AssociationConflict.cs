/*
 * Holds one association conflict as a pair of identities, one set as GdsAssociation and the other
 * as ObvobexAssociation.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    using Selsatia.Sollemex.Core.Contracts.Commissioning;

    internal class AssociationConflict : IAssociationConflict
    {
        public IAssociationIdentity GdsAssociation { get; set; }

        public IAssociationIdentity ObvobexAssociation { get; set; }
    }
}
