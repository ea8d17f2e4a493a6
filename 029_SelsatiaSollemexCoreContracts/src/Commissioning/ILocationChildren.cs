/*
 * Sorted locatable items that can be enumerated as a whole or per id through the string indexer.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface ILocationChildren : IEnumerable<ISortableLocatableItem>
    {
        IEnumerable<ISortableLocatableItem> this[string id] { get; }
    }
}
