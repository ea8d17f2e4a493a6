/*
 * Turns visible app item entries into ISortedEntry values, each carrying a smart index, an id and
 * a key.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex
{
    internal interface ISortedEntryFactory
    {
        IEnumerable<ISortedEntry> CreateSortedEntries(IEnumerable<IEntry> visibleAppItems);
    }
}
