/*
 * Selects, from a fixed set of datapoint view models, those whose id has the given function's id
 * as its parent.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function
{
    class DatapointViewRetriever: IDatapointViewRetriever
    {
        private readonly IEnumerable<IDatapointviewModel> allDatapointviewModels;

        public DatapointViewRetriever(IEnumerable<IDatapointviewModel> allDatapointviewModels)
        {
            this.allDatapointviewModels = allDatapointviewModels;
        }

        public IEnumerable<IDatapointviewModel> GetNewDatapointViews(IFunctionModel newFunction)
        {
            // Where is deferred, so the filter runs only when the result is enumerated. A view
            // with a null Id yields null here and never matches.
            return allDatapointviewModels.Where(datapointviewModel => newFunction.Id.Id.Equals(datapointviewModel.Id?.GetParentId()));
        }
    }
}
