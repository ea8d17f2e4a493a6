/*
 * Executes a batch read from a container reader for a given user name, takes a filter over event
 * collections, and returns an IEventCollection.
 */
using Selsatia.Service.Configuration.EntityContainer.Batch;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Filter;

namespace Selsatia.Service.Configuration.Service.Batch
{
    public interface IBatchService
    {
        IEventCollection Execute(IBatchEntityContainerReader containerReader, string userName, IFilter<IEventCollection> eventPreProcessorFilter);
    }
}
