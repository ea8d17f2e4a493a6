/*
 * Declares a check of a new gds association that returns an association conflict pairing it with
 * its obvobex counterpart.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    internal interface IAssociationViolation
    {
        IAssociationConflict Check(IAssociationIdentity newGdsAssociation);
    }
}
