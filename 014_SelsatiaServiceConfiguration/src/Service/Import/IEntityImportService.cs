/*
 * Imports from a container reader and returns an IEventCollection; the file name and user name are
 * optional and default to null.
 */
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Service.Import
{
    public interface IEntityImportService
    {
        IEventCollection Import(IEntityContainerReader containerReader, string fileName = null, string userName = null);
    }
}
