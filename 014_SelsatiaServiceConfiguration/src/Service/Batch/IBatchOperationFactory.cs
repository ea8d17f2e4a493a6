/*
 * Returns the batch operation that applies to a given entry.
 */
using Selsatia.Service.Configuration.EntityContainer;

namespace Selsatia.Service.Configuration.Service.Batch
{
    public interface IBatchOperationFactory
    {
        IBatchOperation Get(IEntry entry);
    }
}
