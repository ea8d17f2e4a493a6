/*
 * A Prism module whose Initialize attaches views to named regions through the injected region
 * manager. The project scope tile and the user tile go to "ProjectTilesRegion" only when their
 * feature toggles are on, and the change log view always goes to "HistoryRegion".
 */
namespace Sollemex.LegacyModule
{
    using Selsatia.Sollemex.Universal.FeatureToggles;
    using Selsatia.Sollemex.Core.Ui.ChangeLog;
    using Sollemex.LegacyModule.Project.View;
    using Microsoft.Practices.Prism.Modularity;
    using Microsoft.Practices.Prism.Regions;

    public class LegacyModule : IModule
    {
        private readonly IRegionManager regionManager;

        public LegacyModule(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            // Both tiles target the same region, so when both toggles are on the project scope
            // tile is registered before the user tile.
            if (FeatureToggle.Instance["projectscope"])
            {
                this.regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(ProjectScopeTile));    
            }

            if (FeatureToggle.Instance["users"])
            {
                this.regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(Selsatia.Sollemex.Core.Ui.User.UserTile));
            }

            this.regionManager.RegisterViewWithRegion("HistoryRegion", typeof(ChangeLogView));
            // ProjectPasswordView is declared nowhere in the sources (see README).
            // this.regionManager.RegisterViewWithRegion("ProjectPasswordRegion", typeof(ProjectPasswordView));
        }
    }
}
