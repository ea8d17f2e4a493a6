/*
 * Cleans the associations held by one sorted entry; the call returns nothing.
 */
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    internal interface IAssocCleaner
    {
        void Clean(ISortedEntry sortedEntry);
    }
}
