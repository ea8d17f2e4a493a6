/*
 * Declares creating data contexts with undo for a project or without undo, each optionally with an
 * event collector, and disposing them again.
 */
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.Service.Configuration.Event.Collector;

namespace Selsatia.Service.Configuration.Data.DataContext
{
    public interface IDataContextFactory
    {
        IDataContext CreateWithUndo(EntityKey projectId, IEventCollector eventCollector = null);

        IDataContext CreateWithoutUndo(IEventCollector eventCollector = null);

        void DisposeContext(IDataContext dataContext);
    }
}
