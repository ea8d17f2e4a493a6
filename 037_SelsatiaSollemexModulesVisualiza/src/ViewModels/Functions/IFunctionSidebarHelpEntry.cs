/*
 * Describes a function's help entry: its parameter entries, plus separate identifier and content
 * comparisons against a function model.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    public interface IFunctionSidebarHelpEntry
    {
        IEnumerable<IFunctionSidebarHelpParameterEntry> Parameter { get; }
        bool IdentifierEquals(Core.Contracts.Channel.IFunctionModel function);
        bool ContentEquals(Core.Contracts.Channel.IFunctionModel function);
    }
}
