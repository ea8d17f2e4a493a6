/*
 * Collects string constants used as region keys. Code that registers or looks up a region matches
 * the string value, not the constant's name. Renaming a constant leaves behavior unchanged, while
 * changing a value changes every reference at once. Each value here is distinct. The assistant
 * scene keys live in a separate RegionNames class with the same name in another namespace.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
    public class RegionNames
    {
        public const string BigDataPointHostRegion = "BigDataPointHostRegion";

        public const string UpdateButtonControlRegion = "UpdateButtonControlRegion";

        public const string LibraryTabControlRegion = "LibraryTabControlRegion";

        /// <summary>
        /// This is a key of its own, so content placed here is separate from
        /// LibraryTabControlRegion.
        /// </summary>
        public const string LibraryTabControlRegionGONEMode = "LibraryTabControlRegionGONEMode";

        public const string AlarmSystemTilesRegion = "AlarmSystemTilesRegion";

        public const string KnxContainerSideBarRegion = "KnxContainerSideBarRegion";

        public const string CommissioningButtonControlRegion = "CommissioningButtonControlRegion";

        public const string CommissioningRegion = "CommissioningRegion";

        public const string DataPointCollectionRegion = "DataPointCollectionRegion";

        public const string DatapointTabRegion = "DatapointTabRegion";

        public const string DataPointHostRegion = "DataPointHostRegion";

        public const string DevicePackageRegion = "DevicePackageRegion";

        public const string FieldBusAddressInfoRegion = "FieldBusAddressInfoRegion";

        public const string HistoryRegion = "HistoryRegion";

        public const string IoDetailsRegion = "IoDetailsRegion";

        public const string KnxSettingsRegion = "KnxSettingsRegion";

        public const string LightBoxRegion = "LightBoxRegion";

        public const string LogicPage = "LogicPage";

        public const string MessageServiceRegion = "MessageServiceRegion";

        public const string MiddleRegion = "MiddleRegion";

        public const string ModalRegion = "ModalRegion";

        public const string OpenedProjectButtonsRegion = "OpenedProjectButtonsRegion";

        public const string OverlayRegion = "OverlayRegion";

        public const string PopUpRegion = "PopUpRegion";

        /// <summary>
        /// Each pop-up key is a distinct string, so these name separate regions from PopUpRegion
        /// and from each other.
        /// </summary>
        public const string PopUpRegionCommissioning = "PopUpRegionCommissioning";

        public const string PopUpRegionUpdate = "PopUpRegionUpdate";

        public const string PopUpRegionMessageService = "PopUpRegionMessageService";

        public const string PopUpRegionUndo = "PopUpRegionUndo";

        public const string QuickNavigationControlRegion = "QuickNavigationControlRegion";

        public const string PopUpRegionQuickNavigation = "PopUpRegionQuickNavigation";

        /// <summary>
        /// The value carries a "Project" prefix that the constant's name lacks, and matching uses
        /// the value.
        /// </summary>
        public const string TilesRegion = "ProjectTilesRegion";

        public const string TipsAndTricksRegion = "TipsAndTricksRegion";

        public const string TopPopUp = "TopPopUp";

        public const string TopRegion = "TopRegion";

        public const string TopRight = "TopRigth";

        public const string UndoHistoryRegion = "UndoHistoryRegion";

        public const string UndoRedoButtonControlRegion = "UndoRedoButtonControlRegion";

        public const string UserManagementDetailsRegion = "UserManagementDetailsRegion";

        public const string UsersRegion = "UsersRegion";

        public const string UserAdministrationRegion = "UserAdministrationRegion";

        public const string DeviceLibrarySearchButton = "DeviceLibrarySearchButton";

        public const string FirmwareUpdateViewSearchButton = "FirmwareUpdateViewSearchButton";

        /// <summary>
        /// The value ends in "Region" while the constant's name does not.
        /// </summary>
        public const string ProjectMasterDataSetting = "ProjectMasterDataSettingRegion";

        public const string SecureDeviceAccessRegion = "SecureDeviceAccessRegion";

        public const string ToolsRegion = "ToolsRegion";

        public const string UserFunctionsListView = "UserFunctionsListView";

        public const string SlotTableRegion = "SlotTableRegion";

        public const string SlotTableDeviceSidebarRegion = "SlotTableDeviceSidebarRegion";

        public const string KnxBottomRegion = "KnxBottomRegion";

        public const string KnxContentRegion = "KnxContentRegion";
    }
}
