using System.Net;

namespace Selsatia.Service.Configuration.Controller
{
    /// <summary>
    ///     Instances of this interface can handle incoming requests.
    /// </summary>
    public interface IController
    {
        /// <summary>
        ///     Process the incoming request. Return value shows if the request was processed.
        /// </summary>
        /// <param name="context">Context for possible requests</param>
        bool ProcessRequest(HttpListenerContext context);
    }
}
