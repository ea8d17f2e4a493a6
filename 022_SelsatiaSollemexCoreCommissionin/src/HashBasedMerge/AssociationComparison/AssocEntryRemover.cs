/*
 * Removes one association's entry from the shared entries collection by its association key,
 * resolving that collection from the runtime scope only when the first removal happens.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    using System;
    using Selsatia.Sollemex.Core.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Interfaces;

    internal class AssocEntryRemover : IAssocEntryRemover
    {
        private readonly Lazy<IEntries> entries;

        public AssocEntryRemover(
            IRuntimeScope scope)
        {
            // Resolution is deferred, so constructing the remover does not yet require IEntries in
            // the scope.
            entries = new Lazy<IEntries>(scope.Resolve<IEntries>);
        }

        public void RemoveAssocsFromEntries(IAssociationIdentity identityToRemove)
        {
            entries.Value.Remove(identityToRemove.AssociationKey);
        }
    }
}
