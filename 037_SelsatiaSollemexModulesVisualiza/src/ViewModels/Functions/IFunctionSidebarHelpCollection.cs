/*
 * Maps each help entry in Keys to a help string through the indexer.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    public interface IFunctionSidebarHelpCollection
    {
        IEnumerable<IFunctionSidebarHelpEntry> Keys { get; }
        string this[IFunctionSidebarHelpEntry entry] { get; }
    }
}
