/*
 * Registers the user interface's view types against named regions when the module is initialized.
 * The constructor stores the region manager wrapper and component context it receives. Initialize
 * then makes a fixed series of registration calls through the wrapper, grouping several views
 * under one region name where a region hosts more than one view.
 */
using Selsatia.Sollemex.Core.Ui.ChangeLog;
using Selsatia.Sollemex.Core.Ui.Components.Slots;
using Selsatia.Sollemex.Core.Ui.DataPoints.Views;
using Selsatia.Sollemex.Core.Ui.Firmware;
using Selsatia.Sollemex.Core.Ui.Project;
using Selsatia.Sollemex.Core.Ui.RemoteAccess;
using Selsatia.Sollemex.Core.Ui.Reports;
using Selsatia.Sollemex.Core.Ui.SmartHomeApp;
using Selsatia.Sollemex.Core.Ui.User;
using Selsatia.Sollemex.Universal.Interfaces;
using Autofac;
using Prism.Modularity;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Ui
{
    /// <summary>
    ///   Handles regions for the Sollemex User Interface.
    /// </summary>
    public class CoreUiModule : IModule
    {
        /// <summary>
        /// Every region registration made in Initialize goes through this wrapper.
        /// </summary>
        private readonly IRegionManagerWrapper regionManager;
        private readonly IComponentContext container;

        /// <summary>
        ///   Creates a new instance of <see cref="CoreUiModule" />.
        /// </summary>
        public CoreUiModule(IRegionManagerWrapper regionManager, IComponentContext container)
        {
            this.regionManager = regionManager;
            this.container = container;
        }

        /// <summary>
        ///   Initializes the module, registers the menu tile views to regions.
        /// </summary>
        public void Initialize()
        {
            // Six tile types share this one region. Region names are plain string literals, so a
            // misspelled name still compiles and registers the view under a separate region name.
            regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(ReportTile));
            regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(DataPointTile));
            regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(RemoteAccessTile));
            regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(ProjectSettingsTile));
            regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(SmartHomeAppTile));
            regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(UserTile));

            regionManager.RegisterViewWithRegion("DataPointHostRegion", typeof(DataPointHost));

            // Six settings views are registered under this region name, the same count as the tile
            // region above.
            regionManager.RegisterViewWithRegion("ProjectMasterDataSettingRegion", typeof(ProjectScopeMain));
            regionManager.RegisterViewWithRegion("ProjectMasterDataSettingRegion", typeof(GeneralProjectSettings));
            regionManager.RegisterViewWithRegion("ProjectMasterDataSettingRegion", typeof(FirmwareProjectSettings));
            regionManager.RegisterViewWithRegion("ProjectMasterDataSettingRegion", typeof(ChangeLogView));
            regionManager.RegisterViewWithRegion("ProjectMasterDataSettingRegion", typeof(CustomerDataView));
            regionManager.RegisterViewWithRegion("ProjectMasterDataSettingRegion", typeof(ProjectPasswordSettingsView));
            // Here the region name is the same string as the view type's name.
            regionManager.RegisterViewWithRegion("UserFunctionsListView", typeof(UserFunctionsListView));

            regionManager.RegisterViewWithRegion("SlotTableRegion", typeof(SlotTableHostView));
            // The same host view type is registered again under a second region name, so each of
            // the two regions gets its own registration.
            regionManager.RegisterViewWithRegion("SlotTableDeviceSidebarRegion", typeof(SlotTableHostView));
        }
    }
}
