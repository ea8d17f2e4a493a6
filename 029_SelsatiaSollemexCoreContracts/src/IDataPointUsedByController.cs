/*
 * Removes data point references for one or many data points, or replaces the references to one
 * data point with another. Each operation works against the repository it is given.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.GdsApi;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IDataPointUsedByController : IUsedByController<IDataPointModel>
    {
        void RemoveDataPointReferences(IDataPointModel dataPointModel, IRepository repository);
        void ReplaceReference(IDataPointModel oldReference, IDataPointModel newReference, IRepository repository);
        void RemoveDataPointReferences(IEnumerable<IDataPointModel> dataPointModels, IRepository repository);
    }
}
