/*
 * Runs merge actions over a batch of sorted entries whose sorting is already complete.
 */
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    internal interface IMergeActionHandler
    {
        void Execute(IEnumerable<ISortedEntry> completedSortEntries);
    }
}
