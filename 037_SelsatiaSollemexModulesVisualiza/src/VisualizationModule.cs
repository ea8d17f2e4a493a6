/*
 * Registers two view types with named Prism regions when the module initializes: the functions
 * library tab goes into "LibraryTabControlRegion" and the trade tile into "ProjectTilesRegion".
 * Both dependencies come from the constructor, and Initialize uses only the region manager.
 */
using Autofac;
using Selsatia.Sollemex.Modules.Visualization.Views;
using Selsatia.Sollemex.Modules.Visualization.Views.Trades;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Modularity;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.Visualization
{
    public class VisualizationModule : IModule
    {
        #region Fields

        private readonly IComponentContext container;
        private readonly IRegionManagerWrapper regionManager;

        #endregion Fields

        #region Constructors

        public VisualizationModule(IComponentContext container, IRegionManagerWrapper regionManager)
        {
            this.container = container;
            this.regionManager = regionManager;
        }

        #endregion Constructors

        #region Public Methods

        public void Initialize()
        {
            // When no region manager was supplied, Initialize registers nothing and returns
            // without error.
            if (regionManager != null)
            {
                // Views are registered by type, so Initialize creates no view instances.
                regionManager.RegisterViewWithRegion("LibraryTabControlRegion", typeof(Visualization.Views.FunctionsLibraryTab));
                regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(TradeTile));
            }
        }

        #endregion Public Methods
    }
}
