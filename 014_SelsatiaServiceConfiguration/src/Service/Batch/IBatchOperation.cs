/*
 * Runs one batch step for an entry against a data context. One overload also takes an
 * IEventCollection and the other does not; neither returns a value.
 */
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Service.Batch
{
    public interface IBatchOperation
    {
        void Execute(IEntry entry, IDataContext dataContext);

        void Execute(IEntry entry, IDataContext dataContext, IEventCollection eventCollection);
    }
}
