using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    /// <summary>
    /// This interface defines a service that removes all associations that use a given association as identity from the entries
    /// </summary>
    internal interface IAssocEntryRemover
    {
        /// <summary>
        /// Does the association removal.
        /// 
        /// The IAssociationIdentity parameter is the association identity we check against the entries
        /// </summary>
        void RemoveAssocsFromEntries(IAssociationIdentity identityToRemove);
    }
}
