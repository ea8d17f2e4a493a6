/*
 * Runs an export described by an EntityExportParameter against an entity container supplied by the
 * caller, returning nothing.
 */
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.Handler.Export;

namespace Selsatia.Service.Configuration.Service.Export
{
    public interface IEntityExportService
    {
        void Export(EntityExportParameter parameter, IEntityContainer entityContainer);
    }
}
