/*
 * Maps a sequence of data-model collections to another sequence for export; the implementation
 * decides which collections remain.
 */
using System.Collections.Generic;
using Selsatia.Service.Configuration.DataModel;

namespace Selsatia.Service.Configuration.Service.Export
{
    public interface IExportCollectionFilter
    {
        IEnumerable<ICollection> Filter(IEnumerable<ICollection> collection);
    }
}
