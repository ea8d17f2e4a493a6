/*
 * Supplies the sortable items of a location from two sources, the current app entities and the
 * last commissioning, both looked up by location key.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface ISortingSnapshotService
    {
        IEnumerable<ISortableLocatableItem> GetAppEntities(IKey locationKey);
        IEnumerable<ISortableLocatableItem> GetLastCommissioningEntities(IKey locationKey);
    }
}
