/*
 * Remaps association entries onto free channels found among the given device entries.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function
{
    internal interface ICollisionResolver
    {
        void MapToFreeChannel(IEnumerable<IAssocEntry> assocEntries, IEnumerable<IEntry> deviceEntries);
    }
}
