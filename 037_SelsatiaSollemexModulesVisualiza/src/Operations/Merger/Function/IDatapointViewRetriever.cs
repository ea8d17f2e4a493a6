/*
 * Contract for listing the datapoint views of a function; the merger copies each under the
 * function's copy.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function
{
    internal interface IDatapointViewRetriever
    {
        IEnumerable<IDatapointviewModel> GetNewDatapointViews(IFunctionModel newFunction);
    }
}
