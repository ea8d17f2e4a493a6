/*
 * Prism module that places the timer and scenes tiles in the project tiles region when the module
 * is initialized. The Autofac container is stored but not used in Initialize.
 */
using Autofac;
using Prism.Modularity;
using Prism.Regions;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Views;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels
{
    public class GdsFunctionalChannelsModule : IModule
    {
        private readonly IComponentContext container;
        private readonly IRegionManagerWrapper regionManager;
        public GdsFunctionalChannelsModule(IComponentContext container, IRegionManagerWrapper regionManager)
        {
            this.container = container;
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            // Without a region manager nothing is registered and both tiles stay absent; the order
            // of the two calls below sets their registration order.
            if (regionManager != null)
            {
                regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(TimerTile));
                regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(ScenesTile));
            }
        }
    }
}
