/*
 * A Prism module whose Initialize registers the library tab, assistant views and project tiles
 * with named regions through the injected region manager wrapper.
 */
using Selsatia.Sollemex.Modules.SyriTro.Assistant;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer;
using Selsatia.Sollemex.Modules.SyriTro.Views;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Modularity;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.SyriTro;

public class SyriTroModule : IModule
{
    private readonly IRegionManagerWrapper regionManager;

    public SyriTroModule(IRegionManagerWrapper regionManager)
    {
        this.regionManager = regionManager;
    }

    public void Initialize()
    {
        // Region names are plain strings, so each must exactly match the region name declared by
        // its hosting view.
        this.regionManager.RegisterViewWithRegion("LibraryTabControlRegionGONEMode", typeof(SyriTroLibraryTab));
        // AssistantBottomControl is registered with two regions, so it can appear in both the
        // bottom region and the assistant bottom region.
        this.regionManager.RegisterViewWithRegion("KnxBottomRegion", typeof(AssistantBottomControl));
        this.regionManager.RegisterViewWithRegion("AssistantBottomRegion", typeof(AssistantBottomControl));
        this.regionManager.RegisterViewWithRegion("AssistantTopRegionBreadCrumb", typeof(AssistantBreadCrumbView));
        this.regionManager.RegisterViewWithRegion("AssistantComponentsAndConsumerLibrary", typeof(AssistantComponentAndConsumerLibraryView));
        // Two tiles share ProjectTilesRegion and are registered in this order.
        this.regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(SyriTroDiagPageTile));
        this.regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(EndUserDocumentationTile));
    }
}
