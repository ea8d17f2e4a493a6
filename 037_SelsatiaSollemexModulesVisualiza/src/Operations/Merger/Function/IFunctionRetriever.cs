/*
 * Contract for picking new functions from a sequence; the filter is optional and the merger passes
 * a channel-type check.
 */
using Selsatia.Sollemex.Core.Contracts.Channel;
using System;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function
{
    internal interface IFunctionRetriever
    {
        IEnumerable<IFunctionModel> GetNewFunctions(IEnumerable<IFunctionModel> getEntities, Predicate<IFunctionModel> filter = null);
    }
}
