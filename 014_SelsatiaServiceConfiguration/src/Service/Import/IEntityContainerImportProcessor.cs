/*
 * Imports from a container reader into a data context. One of its two overloads also takes an
 * IEventCollection, and neither returns a value.
 */
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Service.Import
{
    public interface IEntityContainerImportProcessor
    {
        void Import(IEntityContainerReader reader, IDataContext dataContext);

        void Import(IEntityContainerReader reader, IDataContext dataContext, IEventCollection eventCollection);
    }
}
