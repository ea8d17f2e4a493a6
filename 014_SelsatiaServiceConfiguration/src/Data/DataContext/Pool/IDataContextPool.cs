/*
 * Declares handing out a data context for an HTTP method and URL, with an optional event
 * collector, and taking it back for disposal.
 */
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Event.Collector;
using Selsatia.Service.Configuration.Handler.Request;

namespace Selsatia.Service.Configuration.Data.DataContext.Pool
{
    public interface IDataContextPool
    {
        IDataContextFactory Factory { get; }

        IDataContext Get(HttpMethod method, RestUri url, IEventCollector eventCollector = null);

        void DisposeContext(IDataContext dataContext);
    }
}
