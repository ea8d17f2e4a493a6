/*
 * Declares a yes-or-no test of whether an end of the given association identity was deleted.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    internal interface IAssociationEndVerification
    {    
        bool EndDeleted(IAssociationIdentity associationIdentity);
    }
}
