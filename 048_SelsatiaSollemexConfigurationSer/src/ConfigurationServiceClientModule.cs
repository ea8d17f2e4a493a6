/*
 * A Prism module that Autofac builds once, as the registry sets up, and which keeps the component
 * context and region-manager wrapper it is given at construction.
 */
using Autofac;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Prism.Modularity;

namespace Selsatia.Sollemex.ConfigurationServiceClient
{
    public class ConfigurationServiceClientModule : IModule
    {
        private readonly IComponentContext container;

        private readonly IRegionManagerWrapper regionManager;

        public ConfigurationServiceClientModule(IComponentContext container, IRegionManagerWrapper regionManager)
        {
            this.container = container;
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
        }
    }
}
