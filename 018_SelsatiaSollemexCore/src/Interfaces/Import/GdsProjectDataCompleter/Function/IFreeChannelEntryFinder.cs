/*
 * Searches for free channel entries for a set of association entries using an IEntityRetriever,
 * and returns a ConflictingChannelsResult.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function
{
    internal interface IFreeChannelEntryFinder
    {
        ConflictingChannelsResult Find(IEnumerable<IAssocEntry> associationEntries, IEntityRetriever entityRetriever);
    }
}
