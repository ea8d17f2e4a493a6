/*
 * Prism module whose constructor keeps an Autofac component context and a region manager wrapper,
 * and whose Initialize step adds no registrations or views.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Modularity;

namespace Selsatia.Sollemex.Modules.DoorCommunication
{
    public class DoorCommunicationModule : IModule
    {
        private readonly IComponentContext container;
        private readonly IRegionManagerWrapper regionManager;

        /// <summary>
        /// Both arguments are stored as given, without null checks.
        /// </summary>
        public DoorCommunicationModule(IComponentContext container, IRegionManagerWrapper regionManager)
        {
            this.container = container;
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            //no code needed
        }
    }
}
