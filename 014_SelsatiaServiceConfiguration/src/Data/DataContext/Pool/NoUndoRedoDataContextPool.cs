/*
 * Hands out data contexts from a factory without undo support, ignoring the HTTP method and URL of
 * the request. Each Get call asks the factory for a new context without undo and passes the
 * optional event collector on. Contexts are returned to the same factory through DisposeContext.
 */
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Event.Collector;
using Selsatia.Service.Configuration.Handler.Request;

namespace Selsatia.Service.Configuration.Data.DataContext.Pool
{
    public class NoUndoRedoDataContextPool : IDataContextPool
    {
        private IDataContextFactory dataContextFactoryValue;

        /// <summary>
        /// A null factory is rejected here, so later calls to Factory never see null.
        /// </summary>
        public NoUndoRedoDataContextPool(IDataContextFactory dataContextFactory)
        {
            if (dataContextFactory == null)
            {
                throw new System.ArgumentNullException("dataContextFactory");
            }

            Factory = dataContextFactory;
        }

        public IDataContextFactory Factory
        {
            get
            {
                return dataContextFactoryValue;
            }

            private set
            {
                dataContextFactoryValue = value;
            }
        }

        /// <summary>
        /// method and url are not used; an eventCollector left as null is passed on as null.
        /// </summary>
        public IDataContext Get(HttpMethod method, RestUri url, IEventCollector eventCollector = null)
        {
            return Factory.CreateWithoutUndo(eventCollector);
        }

        public void DisposeContext(IDataContext dataContext)
        {
            Factory.DisposeContext(dataContext);
        }
    }
}
