namespace Selsatia.Sollemex.Resources {
    public partial class Resources {
        
        public static string AssistantStepRequiresCompletionHeaderUser {
            get {
                return ResourceManager.GetString("AssistantStepRequiresCompletionHeaderUser", resourceCulture);
            }
        }
        
        public static string AssistantUserStepPurpose {
            get {
                return ResourceManager.GetString("AssistantUserStepPurpose", resourceCulture);
            }
        }
        
        public static string Attachment {
            get {
                return ResourceManager.GetString("Attachment", resourceCulture);
            }
        }
        
        public static string AtticFloor {
            get {
                return ResourceManager.GetString("AtticFloor", resourceCulture);
            }
        }
        
        public static string AvailableUpdates {
            get {
                return ResourceManager.GetString("AvailableUpdates", resourceCulture);
            }
        }
        
        public static string Basement {
            get {
                return ResourceManager.GetString("Basement", resourceCulture);
            }
        }
        
        public static string Bathroom {
            get {
                return ResourceManager.GetString("Bathroom", resourceCulture);
            }
        }
        
        public static string Bedroom {
            get {
                return ResourceManager.GetString("Bedroom", resourceCulture);
            }
        }
        
        public static string BigDataPointHostOkButtonMultiple {
            get {
                return ResourceManager.GetString("BigDataPointHostOkButtonMultiple", resourceCulture);
            }
        }
        
        public static string BigDataPointHostOkButtonSingleSet {
            get {
                return ResourceManager.GetString("BigDataPointHostOkButtonSingleSet", resourceCulture);
            }
        }
        
        public static string BigDataPointHostOkButtonSingleUpdate {
            get {
                return ResourceManager.GetString("BigDataPointHostOkButtonSingleUpdate", resourceCulture);
            }
        }
        
        public static string Blinds {
            get {
                return ResourceManager.GetString("Blinds", resourceCulture);
            }
        }
        
        public static string BreakRoom {
            get {
                return ResourceManager.GetString("BreakRoom", resourceCulture);
            }
        }

        public static string BsuScanReportAddressHeader {
            get {
                return ResourceManager.GetString("BsuScanReportAddressHeader", resourceCulture);
            }
        }
        
        public static string Building {
            get {
                return ResourceManager.GetString("Building", resourceCulture);
            }
        }
        
        public static string BuildingPart {
            get {
                return ResourceManager.GetString("BuildingPart", resourceCulture);
            }
        }
        
        public static string BuildingsReportHeader {
            get {
                return ResourceManager.GetString("BuildingsReportHeader", resourceCulture);
            }
        }
        
        public static string BuildingStructure {
            get {
                return ResourceManager.GetString("BuildingStructure", resourceCulture);
            }
        }

        public static string BuildingStructureTile {
            get {
                return ResourceManager.GetString("BuildingStructureTile", resourceCulture);
            }
        }
        
        public static string BuildingTile {
            get {
                return ResourceManager.GetString("BuildingTile", resourceCulture);
            }
        }

        public static string BuildingTileContainer_TT_First {
            get {
                return ResourceManager.GetString("BuildingTileContainer_TT_First", resourceCulture);
            }
        }
        
        public static string BuildingTileContainer_TT_Second {
            get {
                return ResourceManager.GetString("BuildingTileContainer_TT_Second", resourceCulture);
            }
        }
        
        public static string Business {
            get {
                return ResourceManager.GetString("Business", resourceCulture);
            }
        }
        
        public static string BusScanMessageAborted {
            get {
                return ResourceManager.GetString("BusScanMessageAborted", resourceCulture);
            }
        }
        
        public static string BusScanMessageCalculatingEnd {
            get {
                return ResourceManager.GetString("BusScanMessageCalculatingEnd", resourceCulture);
            }
        }
        
        public static string BusScanMessageCollectingData {
            get {
                return ResourceManager.GetString("BusScanMessageCollectingData", resourceCulture);
            }
        }
        
        public static string BusScanMessageEstimatedEnd {
            get {
                return ResourceManager.GetString("BusScanMessageEstimatedEnd", resourceCulture);
            }
        }
        
        public static string BusScanMessageNotAvailable {
            get {
                return ResourceManager.GetString("BusScanMessageNotAvailable", resourceCulture);
            }
        }
        
        public static string BusScanMessageSabotageProtection {
            get {
                return ResourceManager.GetString("BusScanMessageSabotageProtection", resourceCulture);
            }
        }
        
        public static string BusScanMessageSuccess {
            get {
                return ResourceManager.GetString("BusScanMessageSuccess", resourceCulture);
            }
        }
        
        public static string BusScanMessageUnknownStatus {
            get {
                return ResourceManager.GetString("BusScanMessageUnknownStatus", resourceCulture);
            }
        }
        
        public static string BusScanNoticeText {
            get {
                return ResourceManager.GetString("BusScanNoticeText", resourceCulture);
            }
        }
        
        public static string BusScanReportHeader {
            get {
                return ResourceManager.GetString("BusScanReportHeader", resourceCulture);
            }
        }
        
        public static string BusScanReportLineHeader {
            get {
                return ResourceManager.GetString("BusScanReportLineHeader", resourceCulture);
            }
        }
        
        public static string BusScanReportPrint {
            get {
                return ResourceManager.GetString("BusScanReportPrint", resourceCulture);
            }
        }
        
        public static string BusScanReportRemarkHeader {
            get {
                return ResourceManager.GetString("BusScanReportRemarkHeader", resourceCulture);
            }
        }
        
        public static string BusScanReportRemarkOffline {
            get {
                return ResourceManager.GetString("BusScanReportRemarkOffline", resourceCulture);
            }
        }
        
        public static string BusScanReportRemarkUnsupported {
            get {
                return ResourceManager.GetString("BusScanReportRemarkUnsupported", resourceCulture);
            }
        }
        
        public static string BusScanReportSave {
            get {
                return ResourceManager.GetString("BusScanReportSave", resourceCulture);
            }
        }
        
        public static string BusScanReportTypeHeader {
            get {
                return ResourceManager.GetString("BusScanReportTypeHeader", resourceCulture);
            }
        }
        
        public static string BusScanReportVersionHeader {
            get {
                return ResourceManager.GetString("BusScanReportVersionHeader", resourceCulture);
            }
        }
        
        public static string ButtonProjectCheckCaption {
            get {
                return ResourceManager.GetString("ButtonProjectCheckCaption", resourceCulture);
            }
        }
        
        public static string ButtonShowHelp {
            get {
                return ResourceManager.GetString("ButtonShowHelp", resourceCulture);
            }
        }
        
        public static string Cameras {
            get {
                return ResourceManager.GetString("Cameras", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string CannotAddToSelection {
            get {
                return ResourceManager.GetString("CannotAddToSelection", resourceCulture);
            }
        }
        
        public static string CanNotConnectToDeviceMessage {
            get {
                return ResourceManager.GetString("CanNotConnectToDeviceMessage", resourceCulture);
            }
        }
        
        public static string CannotCopyElement {
            get {
                return ResourceManager.GetString("CannotCopyElement", resourceCulture);
            }
        }
        
        public static string CannotCreateElement {
            get {
                return ResourceManager.GetString("CannotCreateElement", resourceCulture);
            }
        }
        
        public static string CannotMoveElement {
            get {
                return ResourceManager.GetString("CannotMoveElement", resourceCulture);
            }
        }
        
        public static string CanNotOpenProjectDueToCorruptProject {
            get {
                return ResourceManager.GetString("CanNotOpenProjectDueToCorruptProject", resourceCulture);
            }
        }
        
        public static string CanNotOpenProjectMessage {
            get {
                return ResourceManager.GetString("CanNotOpenProjectMessage", resourceCulture);
            }
        }
        
        public static string CanNotOpenProjectTitle {
            get {
                return ResourceManager.GetString("CanNotOpenProjectTitle", resourceCulture);
            }
        }
        
        public static string CannotPairDevice {
            get {
                return ResourceManager.GetString("CannotPairDevice", resourceCulture);
            }
        }
        
        public static string CannotSetIp {
            get {
                return ResourceManager.GetString("CannotSetIp", resourceCulture);
            }
        }
        
        public static string CannotUnpairDevice {
            get {
                return ResourceManager.GetString("CannotUnpairDevice", resourceCulture);
            }
        }
        
        public static string Canteen {
            get {
                return ResourceManager.GetString("Canteen", resourceCulture);
            }
        }
        
        public static string CatalogAlarmGroupingActionToolTipAlreadyShown {
            get {
                return ResourceManager.GetString("CatalogAlarmGroupingActionToolTipAlreadyShown", resourceCulture);
            }
        }
        
        public static string CatalogAlarmGroupingActionToolTipNoDevice {
            get {
                return ResourceManager.GetString("CatalogAlarmGroupingActionToolTipNoDevice", resourceCulture);
            }
        }
        
        public static string CatalogAlarmGroupingActionToolTipPairing {
            get {
                return ResourceManager.GetString("CatalogAlarmGroupingActionToolTipPairing", resourceCulture);
            }
        }
        
        public static string CatalogAlarmGroupingActionToolTipShow {
            get {
                return ResourceManager.GetString("CatalogAlarmGroupingActionToolTipShow", resourceCulture);
            }
        }
        
        public static string CatalogAlarmGroupingNotificationComponentsFound {
            get {
                return ResourceManager.GetString("CatalogAlarmGroupingNotificationComponentsFound", resourceCulture);
            }
        }
        
        public static string CatalogAlarmGroupingNotificationDeviceUnavailable {
            get {
                return ResourceManager.GetString("CatalogAlarmGroupingNotificationDeviceUnavailable", resourceCulture);
            }
        }
        
        public static string CatalogAlarmGroupingNotificationNoAlarmDevice {
            get {
                return ResourceManager.GetString("CatalogAlarmGroupingNotificationNoAlarmDevice", resourceCulture);
            }
        }
        
        public static string CatalogAlarmGroupingNotificationNoComponentsFound {
            get {
                return ResourceManager.GetString("CatalogAlarmGroupingNotificationNoComponentsFound", resourceCulture);
            }
        }
        
        public static string CatalogAlarmGroupingNotificationPairingFailed {
            get {
                return ResourceManager.GetString("CatalogAlarmGroupingNotificationPairingFailed", resourceCulture);
            }
        }
        
        public static string Cellar {
            get {
                return ResourceManager.GetString("Cellar", resourceCulture);
            }
        }
        
        public static string CertificateLabel_SelsatiaDeviceKey {
            get {
                return ResourceManager.GetString("CertificateLabel_SelsatiaDeviceKey", resourceCulture);
            }
        }
        
        public static string CertificateLabel_InitialDevicePassword {
            get {
                return ResourceManager.GetString("CertificateLabel_InitialDevicePassword", resourceCulture);
            }
        }
        
        public static string ChangeDevicePasswordContextMenu {
            get {
                return ResourceManager.GetString("ChangeDevicePasswordContextMenu", resourceCulture);
            }
        }
        
        public static string ChangedGeographicInformation {
            get {
                return ResourceManager.GetString("ChangedGeographicInformation", resourceCulture);
            }
        }
        
        public static string ChangedNtpConfiguration {
            get {
                return ResourceManager.GetString("ChangedNtpConfiguration", resourceCulture);
            }
        }
        
        public static string ChangedPasswordDialogClose {
            get {
                return ResourceManager.GetString("ChangedPasswordDialogClose", resourceCulture);
            }
        }
        
        public static string ChangedPasswordDialogContent {
            get {
                return ResourceManager.GetString("ChangedPasswordDialogContent", resourceCulture);
            }
        }
        
        public static string ChangedPasswordDialogTitle {
            get {
                return ResourceManager.GetString("ChangedPasswordDialogTitle", resourceCulture);
            }
        }
        
        public static string ChangedPasswordDialogToCommissioningView {
            get {
                return ResourceManager.GetString("ChangedPasswordDialogToCommissioningView", resourceCulture);
            }
        }
        
        public static string ChangedPortalHostName {
            get {
                return ResourceManager.GetString("ChangedPortalHostName", resourceCulture);
            }
        }
        
        public static string ChangedPortalPassword {
            get {
                return ResourceManager.GetString("ChangedPortalPassword", resourceCulture);
            }
        }
        
        public static string ChangedRemoteAccessType {
            get {
                return ResourceManager.GetString("ChangedRemoteAccessType", resourceCulture);
            }
        }

        public static string ChangedUpdateInterval {
            get {
                return ResourceManager.GetString("ChangedUpdateInterval", resourceCulture);
            }
        }

        public static string ChangedVpnInstallerPort {
            get {
                return ResourceManager.GetString("ChangedVpnInstallerPort", resourceCulture);
            }
        }
        
        public static string ChangedVpnServerName {
            get {
                return ResourceManager.GetString("ChangedVpnServerName", resourceCulture);
            }
        }
        
        public static string ChangedVpnUserPort {
            get {
                return ResourceManager.GetString("ChangedVpnUserPort", resourceCulture);
            }
        }
        
        public static string ChangeIcon {
            get {
                return ResourceManager.GetString("ChangeIcon", resourceCulture);
            }
        }
        
        public static string ChangeLogActivatedChannelReference {
            get {
                return ResourceManager.GetString("ChangeLogActivatedChannelReference", resourceCulture);
            }
        }
        
        public static string ChangeLogAddedComponentCertificate {
            get {
                return ResourceManager.GetString("ChangeLogAddedComponentCertificate", resourceCulture);
            }
        }
        
        public static string ChangeLogAddedUserAccessForSecurityArea {
            get {
                return ResourceManager.GetString("ChangeLogAddedUserAccessForSecurityArea", resourceCulture);
            }
        }
        
        public static string ChangeLogAlarmSystemChannelDisabledText {
            get {
                return ResourceManager.GetString("ChangeLogAlarmSystemChannelDisabledText", resourceCulture);
            }
        }
        
        public static string ChangeLogAlarmSystemChannelEnabledText {
            get {
                return ResourceManager.GetString("ChangeLogAlarmSystemChannelEnabledText", resourceCulture);
            }
        }
        
        public static string ChangeLogAlarmSystemInputEnabledChanged {
            get {
                return ResourceManager.GetString("ChangeLogAlarmSystemInputEnabledChanged", resourceCulture);
            }
        }
        
        public static string ChangeLogAlarmSystemOutputEnabledChanged {
            get {
                return ResourceManager.GetString("ChangeLogAlarmSystemOutputEnabledChanged", resourceCulture);
            }
        }
        
        public static string ChangeLogAlarmSystemRuleDecreasedPriority {
            get {
                return ResourceManager.GetString("ChangeLogAlarmSystemRuleDecreasedPriority", resourceCulture);
            }
        }
        
        public static string ChangeLogAlarmSystemRuleEventsChanged {
            get {
                return ResourceManager.GetString("ChangeLogAlarmSystemRuleEventsChanged", resourceCulture);
            }
        }
        
        public static string ChangeLogAlarmSystemRuleIncreasedPriority {
            get {
                return ResourceManager.GetString("ChangeLogAlarmSystemRuleIncreasedPriority", resourceCulture);
            }
        }
        
        public static string ChangeLogAlarmSystemRuleModel {
            get {
                return ResourceManager.GetString("ChangeLogAlarmSystemRuleModel", resourceCulture);
            }
        }
        
        public static string ChangeLogAlarmSystemRuleModelRemoved {
            get {
                return ResourceManager.GetString("ChangeLogAlarmSystemRuleModelRemoved", resourceCulture);
            }
        }
        
        public static string ChangeLogAlarmSystemRuleTargetChanged {
            get {
                return ResourceManager.GetString("ChangeLogAlarmSystemRuleTargetChanged", resourceCulture);
            }
        }
        
        public static string ChangeLogAlarmSystemRuleTargetsChanged {
            get {
                return ResourceManager.GetString("ChangeLogAlarmSystemRuleTargetsChanged", resourceCulture);
            }
        }
        
        public static string ChangeLogAlertSettingsChanged {
            get {
                return ResourceManager.GetString("ChangeLogAlertSettingsChanged", resourceCulture);
            }
        }
        
        public static string ChangeLogAppDataResetChangedFromTo {
            get {
                return ResourceManager.GetString("ChangeLogAppDataResetChangedFromTo", resourceCulture);
            }
        }
        
        public static string ChangeLogBuildingStructureDeletedElementsSeparator {
            get {
                return ResourceManager.GetString("ChangeLogBuildingStructureDeletedElementsSeparator", resourceCulture);
            }
        }
        
        public static string ChangeLogBuildingStructureElementsDifferentTypeDeleted {
            get {
                return ResourceManager.GetString("ChangeLogBuildingStructureElementsDifferentTypeDeleted", resourceCulture);
            }
        }
        
        public static string ChangeLogBuildingStructureElementsSameTypeDeleted {
            get {
                return ResourceManager.GetString("ChangeLogBuildingStructureElementsSameTypeDeleted", resourceCulture);
            }
        }
        
        public static string ChangeLogBuildingStructureOneElementDeleted {
            get {
                return ResourceManager.GetString("ChangeLogBuildingStructureOneElementDeleted", resourceCulture);
            }
        }
        
        public static string ChangeLogBuildingStrucureWithSubItemsRemoved {
            get {
                return ResourceManager.GetString("ChangeLogBuildingStrucureWithSubItemsRemoved", resourceCulture);
            }
        }
        
        public static string ChangeLogBuildingStrucureWithSubItemsRemovedMultiple {
            get {
                return ResourceManager.GetString("ChangeLogBuildingStrucureWithSubItemsRemovedMultiple", resourceCulture);
            }
        }
        
        public static string ChangeLogChangedAssociatedDcsLine {
            get {
                return ResourceManager.GetString("ChangeLogChangedAssociatedDcsLine", resourceCulture);
            }
        }
        
        public static string ChangeLogChangedAssociatedDcsLineWithSubElements {
            get {
                return ResourceManager.GetString("ChangeLogChangedAssociatedDcsLineWithSubElements", resourceCulture);
            }
        }
        
        public static string ChangeLogChangedAssociatedSecurityArea {
            get {
                return ResourceManager.GetString("ChangeLogChangedAssociatedSecurityArea", resourceCulture);
            }
        }
        
        public static string ChangeLogChangedAssociatedSecurityAreaWithSubElements {
            get {
                return ResourceManager.GetString("ChangeLogChangedAssociatedSecurityAreaWithSubElements", resourceCulture);
            }
        }
        
        public static string ChangeLogChangedCredentialsOfDevice {
            get {
                return ResourceManager.GetString("ChangeLogChangedCredentialsOfDevice", resourceCulture);
            }
        }
        
        public static string ChangeLogChangedFirmwareRecommendedUpdatesAlways {
            get {
                return ResourceManager.GetString("ChangeLogChangedFirmwareRecommendedUpdatesAlways", resourceCulture);
            }
        }
        
        public static string ChangeLogChangedNameOfDevice {
            get {
                return ResourceManager.GetString("ChangeLogChangedNameOfDevice", resourceCulture);
            }
        }
        
        public static string ChangeLogChangedTrade {
            get {
                return ResourceManager.GetString("ChangeLogChangedTrade", resourceCulture);
            }
        }
        
        public static string ChangeLogChangedVisuMaster {
            get {
                return ResourceManager.GetString("ChangeLogChangedVisuMaster", resourceCulture);
            }
        }
        
        public static string ChangeLogChangeGsmSettings {
            get {
                return ResourceManager.GetString("ChangeLogChangeGsmSettings", resourceCulture);
            }
        }
        
        public static string ChangeLogChangeInternalDataPointTypeUrn {
            get {
                return ResourceManager.GetString("ChangeLogChangeInternalDataPointTypeUrn", resourceCulture);
            }
        }
        
        public static string ChangeLogChangeProjectColor {
            get {
                return ResourceManager.GetString("ChangeLogChangeProjectColor", resourceCulture);
            }
        }
        
        public static string ChangeLogChannelCreateAssociate {
            get {
                return ResourceManager.GetString("ChangeLogChannelCreateAssociate", resourceCulture);
            }
        }
        
        public static string ChangeLogChannelRemoved {
            get {
                return ResourceManager.GetString("ChangeLogChannelRemoved", resourceCulture);
            }
        }
        
        public static string ChangeLogChannelViewAssociateDatapoints {
            get {
                return ResourceManager.GetString("ChangeLogChannelViewAssociateDatapoints", resourceCulture);
            }
        }
        
        public static string ChangeLogClearedSlotOperationId {
            get {
                return ResourceManager.GetString("ChangeLogClearedSlotOperationId", resourceCulture);
            }
        }
        
        public static string ChangeLogCommissionigItemModelDelete {
            get {
                return ResourceManager.GetString("ChangeLogCommissionigItemModelDelete", resourceCulture);
            }
        }
        
        public static string ChangeLogComponentParameterChanged {
            get {
                return ResourceManager.GetString("ChangeLogComponentParameterChanged", resourceCulture);
            }
        }
        
        public static string ChangeLogConnectedChannelToChannelview {
            get {
                return ResourceManager.GetString("ChangeLogConnectedChannelToChannelview", resourceCulture);
            }
        }
        
        public static string ChangeLogConnectedChannelToComponent {
            get {
                return ResourceManager.GetString("ChangeLogConnectedChannelToComponent", resourceCulture);
            }
        }
        
        public static string ChangeLogConnectedComponentToChannel {
            get {
                return ResourceManager.GetString("ChangeLogConnectedComponentToChannel", resourceCulture);
            }
        }
        
        public static string ChangeLogContactChanged {
            get {
                return ResourceManager.GetString("ChangeLogContactChanged", resourceCulture);
            }
        }
        
        public static string ChangeLogCreateComponent {
            get {
                return ResourceManager.GetString("ChangeLogCreateComponent", resourceCulture);
            }
        }
        
        public static string ChangeLogCreateDataPoint {
            get {
                return ResourceManager.GetString("ChangeLogCreateDataPoint", resourceCulture);
            }
        }
        
        public static string ChangeLogCreateDataPointCollection {
            get {
                return ResourceManager.GetString("ChangeLogCreateDataPointCollection", resourceCulture);
            }
        }
        
        public static string ChangeLogCreatedReference {
            get {
                return ResourceManager.GetString("ChangeLogCreatedReference", resourceCulture);
            }
        }
        
        public static string ChangeLogCreatedSensorVisualization {
            get {
                return ResourceManager.GetString("ChangeLogCreatedSensorVisualization", resourceCulture);
            }
        }
        
        public static string ChangeLogCreateFunction {
            get {
                return ResourceManager.GetString("ChangeLogCreateFunction", resourceCulture);
            }
        }
        
        public static string ChangeLogCreateInternalDataPoint {
            get {
                return ResourceManager.GetString("ChangeLogCreateInternalDataPoint", resourceCulture);
            }
        }
        
        public static string ChangeLogCreateKnxDataPoint {
            get {
                return ResourceManager.GetString("ChangeLogCreateKnxDataPoint", resourceCulture);
            }
        }
        
        public static string ChangeLogCreateNewLocation {
            get {
                return ResourceManager.GetString("ChangeLogCreateNewLocation", resourceCulture);
            }
        }
        
        public static string ChangeLogCreateSubComponent {
            get {
                return ResourceManager.GetString("ChangeLogCreateSubComponent", resourceCulture);
            }
        }
        
        public static string ChangeLogCreateSubComponentWithParent {
            get {
                return ResourceManager.GetString("ChangeLogCreateSubComponentWithParent", resourceCulture);
            }
        }
        
        public static string ChangeLogCreateUser {
            get {
                return ResourceManager.GetString("ChangeLogCreateUser", resourceCulture);
            }
        }
        
        public static string ChangeLogCreateUserFunctionAccess {
            get {
                return ResourceManager.GetString("ChangeLogCreateUserFunctionAccess", resourceCulture);
            }
        }
        
        public static string ChangeLogCreateUserFunctionsAccess {
            get {
                return ResourceManager.GetString("ChangeLogCreateUserFunctionsAccess", resourceCulture);
            }
        }
        
        public static string ChangeLogDeactivatedSensorVisualization {
            get {
                return ResourceManager.GetString("ChangeLogDeactivatedSensorVisualization", resourceCulture);
            }
        }
        
        public static string ChangeLogDefaultValueInit {
            get {
                return ResourceManager.GetString("ChangeLogDefaultValueInit", resourceCulture);
            }
        }
        
        public static string ChangeLogDeleteAddressInformationSelection {
            get {
                return ResourceManager.GetString("ChangeLogDeleteAddressInformationSelection", resourceCulture);
            }
        }
        
        public static string ChangeLogDeleteComponent {
            get {
                return ResourceManager.GetString("ChangeLogDeleteComponent", resourceCulture);
            }
        }
        
        public static string ChangeLogDeleteDataPointSelection {
            get {
                return ResourceManager.GetString("ChangeLogDeleteDataPointSelection", resourceCulture);
            }
        }
        
        public static string ChangeLogDeletedSensorVisualization {
            get {
                return ResourceManager.GetString("ChangeLogDeletedSensorVisualization", resourceCulture);
            }
        }
        
        public static string ChangeLogDeleteFunction {
            get {
                return ResourceManager.GetString("ChangeLogDeleteFunction", resourceCulture);
            }
        }
        
        public static string ChangeLogDeleteInternalDataPointSelection {
            get {
                return ResourceManager.GetString("ChangeLogDeleteInternalDataPointSelection", resourceCulture);
            }
        }
        
        public static string ChangeLogDeleteSubComponent {
            get {
                return ResourceManager.GetString("ChangeLogDeleteSubComponent", resourceCulture);
            }
        }
        
        public static string ChangeLogDeleteUser {
            get {
                return ResourceManager.GetString("ChangeLogDeleteUser", resourceCulture);
            }
        }
        
        public static string ChangeLogDeleteUserFunctionAccess {
            get {
                return ResourceManager.GetString("ChangeLogDeleteUserFunctionAccess", resourceCulture);
            }
        }
        
        public static string ChangeLogDeleteUserFunctionsAccess {
            get {
                return ResourceManager.GetString("ChangeLogDeleteUserFunctionsAccess", resourceCulture);
            }
        }
        
        public static string ChangeLogDeleteUserGroup {
            get {
                return ResourceManager.GetString("ChangeLogDeleteUserGroup", resourceCulture);
            }
        }
        
        public static string ChangeLogDeviceCreateAssociate {
            get {
                return ResourceManager.GetString("ChangeLogDeviceCreateAssociate", resourceCulture);
            }
        }
        
        public static string ChangeLogDeviceCreateAssociateAndPair {
            get {
                return ResourceManager.GetString("ChangeLogDeviceCreateAssociateAndPair", resourceCulture);
            }
        }
        
        public static string ChangeLogDeviceUpdated {
            get {
                return ResourceManager.GetString("ChangeLogDeviceUpdated", resourceCulture);
            }
        }
        
        public static string ChangeLogDisconnectedChannelToChannelview {
            get {
                return ResourceManager.GetString("ChangeLogDisconnectedChannelToChannelview", resourceCulture);
            }
        }
        
        public static string ChangeLogDisconnectedChannelToComponent {
            get {
                return ResourceManager.GetString("ChangeLogDisconnectedChannelToComponent", resourceCulture);
            }
        }
        
        public static string ChangeLogDisconnectedComponentToChannel {
            get {
                return ResourceManager.GetString("ChangeLogDisconnectedComponentToChannel", resourceCulture);
            }
        }
        
        public static string ChangeLogEmptyString {
            get {
                return ResourceManager.GetString("ChangeLogEmptyString", resourceCulture);
            }
        }
        
        public static string ChangeLogEntityCopyMessage {
            get {
                return ResourceManager.GetString("ChangeLogEntityCopyMessage", resourceCulture);
            }
        }
        
        public static string ChangeLogEntityMoveMessage {
            get {
                return ResourceManager.GetString("ChangeLogEntityMoveMessage", resourceCulture);
            }
        }
        
        public static string ChangeLogFileDelete {
            get {
                return ResourceManager.GetString("ChangeLogFileDelete", resourceCulture);
            }
        }
        
        public static string ChangeLogFilePost {
            get {
                return ResourceManager.GetString("ChangeLogFilePost", resourceCulture);
            }
        }
        
        public static string ChangeLogFunctionChannelAssignmentManual {
            get {
                return ResourceManager.GetString("ChangeLogFunctionChannelAssignmentManual", resourceCulture);
            }
        }

        public static string ChangeLogGeneralSettingsChanged {
            get {
                return ResourceManager.GetString("ChangeLogGeneralSettingsChanged", resourceCulture);
            }
        }
        
        public static string ChangeLogInnerMessage {
            get {
                return ResourceManager.GetString("ChangeLogInnerMessage", resourceCulture);
            }
        }
        
        public static string ChangeLogInputChannelChanged {
            get {
                return ResourceManager.GetString("ChangeLogInputChannelChanged", resourceCulture);
            }
        }
        
        public static string ChangeLogInputChannelChangeEvent {
            get {
                return ResourceManager.GetString("ChangeLogInputChannelChangeEvent", resourceCulture);
            }
        }
        
        public static string ChangeLogItemLogicalName {
            get {
                return ResourceManager.GetString("ChangeLogItemLogicalName", resourceCulture);
            }
        }
        
        public static string ChangeLogKnxGroupAddressImportMessage {
            get {
                return ResourceManager.GetString("ChangeLogKnxGroupAddressImportMessage", resourceCulture);
            }
        }
        
        public static string ChangelogLicenseCleanUp {
            get {
                return ResourceManager.GetString("ChangelogLicenseCleanUp", resourceCulture);
            }
        }
        
        public static string ChangeLogLicensingAddedLicenseManually {
            get {
                return ResourceManager.GetString("ChangeLogLicensingAddedLicenseManually", resourceCulture);
            }
        }
        
        public static string ChangeLogLicensingAddedLicensesManually {
            get {
                return ResourceManager.GetString("ChangeLogLicensingAddedLicensesManually", resourceCulture);
            }
        }
        
        public static string ChangeLogLicensingGotLicensesFromDevices {
            get {
                return ResourceManager.GetString("ChangeLogLicensingGotLicensesFromDevices", resourceCulture);
            }
        }
        
        public static string ChangeLogLocatedItemsMoveAssociation {
            get {
                return ResourceManager.GetString("ChangeLogLocatedItemsMoveAssociation", resourceCulture);
            }
        }
        
        public static string ChangeLogLocatedItemsMultipleMoveAssociation {
            get {
                return ResourceManager.GetString("ChangeLogLocatedItemsMultipleMoveAssociation", resourceCulture);
            }
        }
        
        public static string ChangeLogMergedDataFromDevice {
            get {
                return ResourceManager.GetString("ChangeLogMergedDataFromDevice", resourceCulture);
            }
        }
        
        public static string ChangeLogMessageAssociationCreate {
            get {
                return ResourceManager.GetString("ChangeLogMessageAssociationCreate", resourceCulture);
            }
        }
        
        public static string ChangeLogMessageAssociationDelete {
            get {
                return ResourceManager.GetString("ChangeLogMessageAssociationDelete", resourceCulture);
            }
        }
        
        public static string ChangeLogMessageCreate {
            get {
                return ResourceManager.GetString("ChangeLogMessageCreate", resourceCulture);
            }
        }
        
        public static string ChangeLogMessageDelete {
            get {
                return ResourceManager.GetString("ChangeLogMessageDelete", resourceCulture);
            }
        }
        
        public static string ChangeLogMessageDisabled {
            get {
                return ResourceManager.GetString("ChangeLogMessageDisabled", resourceCulture);
            }
        }
        
        public static string ChangeLogMessageEnabled {
            get {
                return ResourceManager.GetString("ChangeLogMessageEnabled", resourceCulture);
            }
        }
        
        public static string ChangeLogMessageInvisible {
            get {
                return ResourceManager.GetString("ChangeLogMessageInvisible", resourceCulture);
            }
        }
        
        public static string ChangeLogMessageRedo {
            get {
                return ResourceManager.GetString("ChangeLogMessageRedo", resourceCulture);
            }
        }
        
        public static string ChangeLogMessageUndo {
            get {
                return ResourceManager.GetString("ChangeLogMessageUndo", resourceCulture);
            }
        }
        
        public static string ChangeLogMessageUpdate {
            get {
                return ResourceManager.GetString("ChangeLogMessageUpdate", resourceCulture);
            }
        }
        
        public static string ChangeLogMessageVisible {
            get {
                return ResourceManager.GetString("ChangeLogMessageVisible", resourceCulture);
            }
        }
        
        public static string ChangeLogModifiedSlotOperationId {
            get {
                return ResourceManager.GetString("ChangeLogModifiedSlotOperationId", resourceCulture);
            }
        }
        
        public static string ChangeLogMultipleParametersChanged {
            get {
                return ResourceManager.GetString("ChangeLogMultipleParametersChanged", resourceCulture);
            }
        }
    }
}
