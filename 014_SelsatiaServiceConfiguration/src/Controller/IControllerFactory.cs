using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.Controller
{
    /// <summary>
    ///     A controller factory.
    /// </summary>
    public interface IControllerFactory
    {
        /// <summary>
        ///     Creates a new controller for a given routing table.
        /// </summary>
        IController Create(Routing.IRoutingTable<Handler.IHandler> routingTable);
    }
}
