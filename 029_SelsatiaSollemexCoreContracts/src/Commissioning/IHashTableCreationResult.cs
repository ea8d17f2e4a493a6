/*
 * Outcome of building a hash table: a success flag, the table, association links, messages and the
 * sorted location children.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IHashTableCreationResult
    {
        bool Success { get; }
        IHashTable HashSet { get; }
        IList<IAssociationLink> AssociationLinks { get; }
        IEnumerable<string> Messages { get; }
        ILocationChildren SortedChildren { get; }
    }
}
