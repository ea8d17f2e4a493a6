/*
 * Removes the data point references tied to the given data point views within a repository.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IDataPointviewUsedByController
    {
        void RemoveDataPointReferences(IEnumerable<IDatapointviewModel> datapointViews, IRepository repository);
    }
}
