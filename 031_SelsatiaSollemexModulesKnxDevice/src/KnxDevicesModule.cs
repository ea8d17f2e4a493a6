/*
 * Prism module whose Initialize maps view types onto named UI regions through the region manager
 * wrapper, so each region is filled with its view when that region is shown. The main KNX regions
 * get the tile, the library, the content header and the tab items, and the helper then wires the
 * assistant step regions. KnxDevicesModuleRegistry registers most of these view types with
 * Autofac.
 */
using Autofac;
using Selsatia.Sollemex.Modules.KnxDevices.Assistant;
using Selsatia.Sollemex.Modules.KnxDevices.View;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Modularity;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.KnxDevices
{
    public class KnxDevicesModule : IModule
    {
        private readonly IRegionManagerWrapper regionManager;
        private readonly IComponentContext container;

        public KnxDevicesModule(IRegionManagerWrapper regionManager, IComponentContext container)
        {
            this.regionManager = regionManager;
            this.container = container;
        }

        /// <summary>
        /// Prism calls this once the module is loaded, and the order of calls here sets the order
        /// in which each region's views are registered.
        /// </summary>
        public void Initialize()
        {
            regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(KnxTile));
            regionManager.RegisterViewWithRegion("KnxLibraryRegion", typeof(KnxLibrary));
            // The same header view type also serves the assistant header regions below.
            regionManager.RegisterViewWithRegion("KnxContentHeaderRegion", typeof(AssistantDetailsHeaderView));
            // SelsatiaTabItemBuilding goes into both the normal and the GONEMode tab region.
            // LibraryTabControlRegion also receives SelsatiaTabItemDevices, so it holds two views.
            regionManager.RegisterViewWithRegion("LibraryTabControlRegion", typeof(SelsatiaTabItemBuilding));
            regionManager.RegisterViewWithRegion("LibraryTabControlRegionGONEMode", typeof(SelsatiaTabItemBuilding));
            regionManager.RegisterViewWithRegion("LibraryTabControlRegion", typeof(SelsatiaTabItemDevices));
            RegisterAssistantViewsWithRegions();
        }

        private void RegisterAssistantViewsWithRegions()
        {
            // Every assistant step gets a Navigation region with the shared generic next-step
            // view, and all but the user step get a Header region with AssistantDetailsHeaderView.
            // Only the building and central-device steps also get a Library region.
            regionManager.RegisterViewWithRegion("AssistantBuildingNavigation", typeof(AssistantGenericNextStepNavigationView));
            regionManager.RegisterViewWithRegion("AssistantBuildingLibrary", typeof(Assistant.Steps.Building.AssistantBuildingLibraryView));
            regionManager.RegisterViewWithRegion("AssistantBuildingHeader;", typeof(AssistantDetailsHeaderView));
            regionManager.RegisterViewWithRegion("AssistantCentralDevicesNavigation", typeof(AssistantGenericNextStepNavigationView));
            regionManager.RegisterViewWithRegion("AssistantCentralDevicesLibrary", typeof(Assistant.Steps.CentralDevice.AssistantCentralDevicesLibraryView));
            regionManager.RegisterViewWithRegion("AssistantCentralDevicesHeader", typeof(AssistantDetailsHeaderView));
            regionManager.RegisterViewWithRegion("AssistantComponentsAndConsumerNavigation", typeof(AssistantGenericNextStepNavigationView));
            regionManager.RegisterViewWithRegion("AssistantComponentsAndConsumerHeader", typeof(AssistantDetailsHeaderView));
            regionManager.RegisterViewWithRegion("AssistantConfigureComponentsAndConsumerNavigation", typeof(AssistantGenericNextStepNavigationView));
            regionManager.RegisterViewWithRegion("AssistantConfigureComponentsAndConsumerHeader", typeof(AssistantDetailsHeaderView));
            regionManager.RegisterViewWithRegion("AssistantSceneConfigurationNavigation", typeof(AssistantGenericNextStepNavigationView));
            regionManager.RegisterViewWithRegion("AssistantSceneConfigurationHeader", typeof(AssistantDetailsHeaderView));
            regionManager.RegisterViewWithRegion("AssistantUserNavigation", typeof(AssistantGenericNextStepNavigationView));
        }
    }
}
