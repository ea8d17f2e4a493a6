/*
 * Declares an action on one association identity together with a function id, returning nothing.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    internal interface IAssociationMergePreventer
    {
        void Execute(IAssociationIdentity associationIdentity, string functionId);
    }
}
