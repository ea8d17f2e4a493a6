/*
 * Answers a read request with an XML element that says whether the old SQLite configuration
 * database holds any project rows. Create, update and delete throw NotSupportedException. The
 * check goes through the injected database adapter.
 */
namespace Selsatia.Service.HostManager.Handler
{
    using System.Linq;
    using System.Xml.Linq;

    using Persistence;

    using Selsatia.Service.Configuration.DataObject;
    using Selsatia.Service.Configuration.Handler;
    using Selsatia.Service.Configuration.Handler.Request;
    using Selsatia.Service.Configuration.Handler.Request.Parser;
    using Selsatia.Service.Configuration.Handler.Result;

    public class OldProjectsHandler : IOldProjectsHandler
    {
        private readonly IOldDataBaseAdapter oldDataBaseAdapter;

        public OldProjectsHandler(IOldDataBaseAdapter oldDataBaseAdapter)
        {
            this.oldDataBaseAdapter = oldDataBaseAdapter;
        }

        public ExecutionContext ExecutionThread { get; }

        public IRequestParser Parser { get; }

        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            throw new System.NotSupportedException();
        }

        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            throw new System.NotSupportedException();
        }

        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            // Any pulls only the first row from the adapter's lazy iterator and then disposes it,
            // which closes the reader and the connection. A missing database file gives an empty
            // sequence, so the answer is False rather than an error.
            var any = this.oldDataBaseAdapter.GetProjects().Any();
            // Boolean.ToString gives True or False, so the body is an OldProjectsAvailable element
            // holding one of those words, with status 200 either way.
            return new HandlerResult(new XElement("OldProjectsAvailable", any.ToString()).ToString(), 200);
        }

        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            throw new System.NotSupportedException();
        }
    }
}
