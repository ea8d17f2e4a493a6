/*
 * Builds controllers by passing a routing table to a creator function supplied at construction, so
 * the caller decides how each controller's other dependencies are wired; the factory adds no logic
 * of its own.
 */
using System;
using Selsatia.Service.Configuration.Handler;
using Selsatia.Service.Configuration.Routing;

namespace Selsatia.Service.Configuration.Controller
{
    public class ControllerFactory : IControllerFactory
    {
        private readonly Func<IRoutingTable<IHandler>, IController> controllerCreator;

        public ControllerFactory(Func<IRoutingTable<IHandler>, IController> controllerCreator)
        {
            this.controllerCreator = controllerCreator;
        }

        public IController Create(IRoutingTable<IHandler> routingTable)
        {
            return controllerCreator(routingTable);
        }
    }
}
