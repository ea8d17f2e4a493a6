namespace Selsatia.Sollemex.Resources {
    public partial class Resources {
        
        public static string CreatingProjectBackupFailedMessage {
            get {
                return ResourceManager.GetString("CreatingProjectBackupFailedMessage", resourceCulture);
            }
        }
        
        public static string CreatingProjectBackupFailedToCloseBackupMessage {
            get {
                return ResourceManager.GetString("CreatingProjectBackupFailedToCloseBackupMessage", resourceCulture);
            }
        }
        
        public static string CreatingProjectBackupFailedToOpenWorkingCopyMessage {
            get {
                return ResourceManager.GetString("CreatingProjectBackupFailedToOpenWorkingCopyMessage", resourceCulture);
            }
        }
        
        public static string CreatingProjectBackupFailedWorkingCopyVersionMismatchMessage {
            get {
                return ResourceManager.GetString("CreatingProjectBackupFailedWorkingCopyVersionMismatchMessage", resourceCulture);
            }
        }
        
        public static string CreatingProjectBackupMessage {
            get {
                return ResourceManager.GetString("CreatingProjectBackupMessage", resourceCulture);
            }
        }
        
        public static string CrossProjectRestrictionErrorMessage {
            get {
                return ResourceManager.GetString("CrossProjectRestrictionErrorMessage", resourceCulture);
            }
        }
        
        public static string CustomerData {
            get {
                return ResourceManager.GetString("CustomerData", resourceCulture);
            }
        }
        
        public static string daDK {
            get {
                return ResourceManager.GetString("daDK", resourceCulture);
            }
        }
        
        public static string DatapoinsHintLicensedReached {
            get {
                return ResourceManager.GetString("DatapoinsHintLicensedReached", resourceCulture);
            }
        }
        
        public static string DataPoint {
            get {
                return ResourceManager.GetString("DataPoint", resourceCulture);
            }
        }
        
        public static string DataPointContainerView {
            get {
                return ResourceManager.GetString("DataPointContainerView", resourceCulture);
            }
        }
        
        public static string DataPointContainerViewCountHeaderPrefix {
            get {
                return ResourceManager.GetString("DataPointContainerViewCountHeaderPrefix", resourceCulture);
            }
        }
        
        public static string DataPointContainerViewCountHeaderSuffix {
            get {
                return ResourceManager.GetString("DataPointContainerViewCountHeaderSuffix", resourceCulture);
            }
        }
        
        public static string DataPointGetValueError {
            get {
                return ResourceManager.GetString("DataPointGetValueError", resourceCulture);
            }
        }
        
        public static string DataPointHelpText {
            get {
                return ResourceManager.GetString("DataPointHelpText", resourceCulture);
            }
        }
        
        public static string DataPointIsNotWritable {
            get {
                return ResourceManager.GetString("DataPointIsNotWritable", resourceCulture);
            }
        }
        
        public static string DataPoints {
            get {
                return ResourceManager.GetString("DataPoints", resourceCulture);
            }
        }
        
        public static string DataPointsAreUsedDialogContent {
            get {
                return ResourceManager.GetString("DataPointsAreUsedDialogContent", resourceCulture);
            }
        }
        
        public static string DataPointsAreUsedDialogTitle {
            get {
                return ResourceManager.GetString("DataPointsAreUsedDialogTitle", resourceCulture);
            }
        }
        
        public static string DatapointsHintLicensedAlmostReached {
            get {
                return ResourceManager.GetString("DatapointsHintLicensedAlmostReached", resourceCulture);
            }
        }
        
        public static string DatapointsHintMaximumReached {
            get {
                return ResourceManager.GetString("DatapointsHintMaximumReached", resourceCulture);
            }
        }
        
        public static string DatapointsLicenseErrorMessage {
            get {
                return ResourceManager.GetString("DatapointsLicenseErrorMessage", resourceCulture);
            }
        }
        
        public static string DatapointsLicenseWarningMessage {
            get {
                return ResourceManager.GetString("DatapointsLicenseWarningMessage", resourceCulture);
            }
        }
        
        public static string DatapointsValidatorHeaderName {
            get {
                return ResourceManager.GetString("DatapointsValidatorHeaderName", resourceCulture);
            }
        }
        
        public static string DataPointType_Ascii {
            get {
                return ResourceManager.GetString("DataPointType_Ascii", resourceCulture);
            }
        }
        
        public static string DataPointType_Binary {
            get {
                return ResourceManager.GetString("DataPointType_Binary", resourceCulture);
            }
        }
        
        public static string DataPointType_Byte {
            get {
                return ResourceManager.GetString("DataPointType_Byte", resourceCulture);
            }
        }
        
        public static string DataPointType_Date {
            get {
                return ResourceManager.GetString("DataPointType_Date", resourceCulture);
            }
        }
        
        public static string DataPointType_DateTime {
            get {
                return ResourceManager.GetString("DataPointType_DateTime", resourceCulture);
            }
        }
        
        public static string DataPointType_Degree {
            get {
                return ResourceManager.GetString("DataPointType_Degree", resourceCulture);
            }
        }
        
        public static string DataPointType_DWord {
            get {
                return ResourceManager.GetString("DataPointType_DWord", resourceCulture);
            }
        }
        
        public static string DataPointType_Float {
            get {
                return ResourceManager.GetString("DataPointType_Float", resourceCulture);
            }
        }
        
        public static string DataPointType_Integer {
            get {
                return ResourceManager.GetString("DataPointType_Integer", resourceCulture);
            }
        }
        
        public static string DataPointType_IntegerNullable {
            get {
                return ResourceManager.GetString("DataPointType_IntegerNullable", resourceCulture);
            }
        }
        
        public static string DataPointType_NotSet {
            get {
                return ResourceManager.GetString("DataPointType_NotSet", resourceCulture);
            }
        }
        
        public static string DataPointType_Percent {
            get {
                return ResourceManager.GetString("DataPointType_Percent", resourceCulture);
            }
        }
        
        public static string DataPointType_Percentage {
            get {
                return ResourceManager.GetString("DataPointType_Percentage", resourceCulture);
            }
        }
        
        public static string DataPointType_String {
            get {
                return ResourceManager.GetString("DataPointType_String", resourceCulture);
            }
        }
        
        public static string DataPointType_Temperature {
            get {
                return ResourceManager.GetString("DataPointType_Temperature", resourceCulture);
            }
        }
        
        public static string DataPointType_Time {
            get {
                return ResourceManager.GetString("DataPointType_Time", resourceCulture);
            }
        }
        
        public static string DataPointType_Word {
            get {
                return ResourceManager.GetString("DataPointType_Word", resourceCulture);
            }
        }
        
        public static string DataPointValueCantSet {
            get {
                return ResourceManager.GetString("DataPointValueCantSet", resourceCulture);
            }
        }
        
        public static string DataPointValueCouldNotBeMonitored {
            get {
                return ResourceManager.GetString("DataPointValueCouldNotBeMonitored", resourceCulture);
            }
        }
        
        public static string DatapointviewModelRuleDataPointUrnEmpty {
            get {
                return ResourceManager.GetString("DatapointviewModelRuleDataPointUrnEmpty", resourceCulture);
            }
        }
        
        public static string DatapointviewModelRuleDataPointUrnNotEmpty {
            get {
                return ResourceManager.GetString("DatapointviewModelRuleDataPointUrnNotEmpty", resourceCulture);
            }
        }
        
        public static string DatapointviewModelRuleTypeUrnEmpty {
            get {
                return ResourceManager.GetString("DatapointviewModelRuleTypeUrnEmpty", resourceCulture);
            }
        }
        
        public static string DateFormatTypeAmerican {
            get {
                return ResourceManager.GetString("DateFormatTypeAmerican", resourceCulture);
            }
        }
        
        public static string DateFormatTypeEuropean {
            get {
                return ResourceManager.GetString("DateFormatTypeEuropean", resourceCulture);
            }
        }
        
        public static string DcsCameraGatewayValidationErrorMessage {
            get {
                return ResourceManager.GetString("DcsCameraGatewayValidationErrorMessage", resourceCulture);
            }
        }
        
        public static string DcsComponentNameValidationErrorMessage {
            get {
                return ResourceManager.GetString("DcsComponentNameValidationErrorMessage", resourceCulture);
            }
        }
        
        public static string DcsLine {
            get {
                return ResourceManager.GetString("DcsLine", resourceCulture);
            }
        }
        
        public static string DcsLine1 {
            get {
                return ResourceManager.GetString("DcsLine1", resourceCulture);
            }
        }
        
        public static string DcsLine10 {
            get {
                return ResourceManager.GetString("DcsLine10", resourceCulture);
            }
        }
        
        public static string DcsLine11 {
            get {
                return ResourceManager.GetString("DcsLine11", resourceCulture);
            }
        }
        
        public static string DcsLine12 {
            get {
                return ResourceManager.GetString("DcsLine12", resourceCulture);
            }
        }
        
        public static string DcsLine2 {
            get {
                return ResourceManager.GetString("DcsLine2", resourceCulture);
            }
        }
        
        public static string DcsLine3 {
            get {
                return ResourceManager.GetString("DcsLine3", resourceCulture);
            }
        }
        
        public static string DcsLine4 {
            get {
                return ResourceManager.GetString("DcsLine4", resourceCulture);
            }
        }
        
        public static string DcsLine5 {
            get {
                return ResourceManager.GetString("DcsLine5", resourceCulture);
            }
        }
        
        public static string DcsLine6 {
            get {
                return ResourceManager.GetString("DcsLine6", resourceCulture);
            }
        }
        
        public static string DcsLine7 {
            get {
                return ResourceManager.GetString("DcsLine7", resourceCulture);
            }
        }
        
        public static string DcsLine8 {
            get {
                return ResourceManager.GetString("DcsLine8", resourceCulture);
            }
        }
        
        public static string DcsLine9 {
            get {
                return ResourceManager.GetString("DcsLine9", resourceCulture);
            }
        }
        
        public static string DcsLineSelectionDialog_Content {
            get {
                return ResourceManager.GetString("DcsLineSelectionDialog_Content", resourceCulture);
            }
        }
        
        public static string DcsLineSelectionDialog_Title {
            get {
                return ResourceManager.GetString("DcsLineSelectionDialog_Title", resourceCulture);
            }
        }
        
        public static string DcsLineSimple1 {
            get {
                return ResourceManager.GetString("DcsLineSimple1", resourceCulture);
            }
        }
        
        public static string DcsLineSimple2 {
            get {
                return ResourceManager.GetString("DcsLineSimple2", resourceCulture);
            }
        }
        
        public static string DcsLineSimple3 {
            get {
                return ResourceManager.GetString("DcsLineSimple3", resourceCulture);
            }
        }
        
        public static string DcsLineSimple4 {
            get {
                return ResourceManager.GetString("DcsLineSimple4", resourceCulture);
            }
        }
        
        public static string DcsLineSimple5 {
            get {
                return ResourceManager.GetString("DcsLineSimple5", resourceCulture);
            }
        }
        
        public static string DcsLineSimple6 {
            get {
                return ResourceManager.GetString("DcsLineSimple6", resourceCulture);
            }
        }
        
        public static string DcsSmhm7InchNoSelectionValidationErrorMessage {
            get {
                return ResourceManager.GetString("DcsSmhm7InchNoSelectionValidationErrorMessage", resourceCulture);
            }
        }
        
        public static string DcsSmhm7InchNotConnectedSelectionValidationErrorMessage {
            get {
                return ResourceManager.GetString("DcsSmhm7InchNotConnectedSelectionValidationErrorMessage", resourceCulture);
            }
        }
        
        public static string DcsSubComponentNameValidationErrorMessage {
            get {
                return ResourceManager.GetString("DcsSubComponentNameValidationErrorMessage", resourceCulture);
            }
        }
        
        public static string deDE {
            get {
                return ResourceManager.GetString("deDE", resourceCulture);
            }
        }
        
        public static string DefaultDownloadExceptionMessage {
            get {
                return ResourceManager.GetString("DefaultDownloadExceptionMessage", resourceCulture);
            }
        }
        
        public static string DefaultGateway {
            get {
                return ResourceManager.GetString("DefaultGateway", resourceCulture);
            }
        }
        
        public static string DefaultTextNewChannel {
            get {
                return ResourceManager.GetString("DefaultTextNewChannel", resourceCulture);
            }
        }
        
        public static string DefaultTextNewDataPoint {
            get {
                return ResourceManager.GetString("DefaultTextNewDataPoint", resourceCulture);
            }
        }
        
        public static string DefaultTextNewDevice {
            get {
                return ResourceManager.GetString("DefaultTextNewDevice", resourceCulture);
            }
        }
        
        public static string DefaultTextNewGroupName {
            get {
                return ResourceManager.GetString("DefaultTextNewGroupName", resourceCulture);
            }
        }
        
        public static string DefaultTextNewLocation {
            get {
                return ResourceManager.GetString("DefaultTextNewLocation", resourceCulture);
            }
        }
        
        public static string DefaultTextNewProject {
            get {
                return ResourceManager.GetString("DefaultTextNewProject", resourceCulture);
            }
        }
        
        public static string DefaultTextNewProjectPart {
            get {
                return ResourceManager.GetString("DefaultTextNewProjectPart", resourceCulture);
            }
        }
        
        public static string DefaultTextNewServiceURL {
            get {
                return ResourceManager.GetString("DefaultTextNewServiceURL", resourceCulture);
            }
        }
        
        public static string DefaultTextNewUserName {
            get {
                return ResourceManager.GetString("DefaultTextNewUserName", resourceCulture);
            }
        }
        
        public static string DefaultValueError {
            get {
                return ResourceManager.GetString("DefaultValueError", resourceCulture);
            }
        }
        
        public static string DefaultValueExampleCharacter {
            get {
                return ResourceManager.GetString("DefaultValueExampleCharacter", resourceCulture);
            }
        }
        
        public static string DefaultValueExampleText {
            get {
                return ResourceManager.GetString("DefaultValueExampleText", resourceCulture);
            }
        }
        
        public static string DefaultValueInitDefaultValue {
            get {
                return ResourceManager.GetString("DefaultValueInitDefaultValue", resourceCulture);
            }
        }
        
        public static string DefaultValueInitNone {
            get {
                return ResourceManager.GetString("DefaultValueInitNone", resourceCulture);
            }
        }
        
        public static string DefaultValueInitReadOnStart {
            get {
                return ResourceManager.GetString("DefaultValueInitReadOnStart", resourceCulture);
            }
        }
        
        public static string DelayTooLong {
            get {
                return ResourceManager.GetString("DelayTooLong", resourceCulture);
            }
        }
        
        public static string DeleteBuildingPartConfimMessage {
            get {
                return ResourceManager.GetString("DeleteBuildingPartConfimMessage", resourceCulture);
            }
        }
        
        public static string DeleteChannel {
            get {
                return ResourceManager.GetString("DeleteChannel", resourceCulture);
            }
        }
        
        public static string DeleteConfiguration {
            get {
                return ResourceManager.GetString("DeleteConfiguration", resourceCulture);
            }
        }
        
        public static string DeleteConfigurationHeader {
            get {
                return ResourceManager.GetString("DeleteConfigurationHeader", resourceCulture);
            }
        }
        
        public static string DeleteConfigurationWarning {
            get {
                return ResourceManager.GetString("DeleteConfigurationWarning", resourceCulture);
            }
        }
        
        public static string DeleteDataPoints {
            get {
                return ResourceManager.GetString("DeleteDataPoints", resourceCulture);
            }
        }
        
        public static string DeleteDeviceConfirmationText {
            get {
                return ResourceManager.GetString("DeleteDeviceConfirmationText", resourceCulture);
            }
        }
        
        public static string DeleteDeviceDeclineText {
            get {
                return ResourceManager.GetString("DeleteDeviceDeclineText", resourceCulture);
            }
        }
        
        public static string DeleteDeviceMessage {
            get {
                return ResourceManager.GetString("DeleteDeviceMessage", resourceCulture);
            }
        }
        
        public static string DeleteLogChannelViewAssociateDatapoints {
            get {
                return ResourceManager.GetString("DeleteLogChannelViewAssociateDatapoints", resourceCulture);
            }
        }
        
        public static string DeletePartConfirmationText {
            get {
                return ResourceManager.GetString("DeletePartConfirmationText", resourceCulture);
            }
        }
        
        public static string DeletePartDeclineText {
            get {
                return ResourceManager.GetString("DeletePartDeclineText", resourceCulture);
            }
        }
        
        public static string DeletePartsDialogHeader {
            get {
                return ResourceManager.GetString("DeletePartsDialogHeader", resourceCulture);
            }
        }
        
        public static string DeleteProjectConfimMessage {
            get {
                return ResourceManager.GetString("DeleteProjectConfimMessage", resourceCulture);
            }
        }
        
        public static string DeleteProjectConfirmationText {
            get {
                return ResourceManager.GetString("DeleteProjectConfirmationText", resourceCulture);
            }
        }
        
        public static string DeleteProjectDeclineText {
            get {
                return ResourceManager.GetString("DeleteProjectDeclineText", resourceCulture);
            }
        }
        
        public static string DeleteProjectDialogHeader {
            get {
                return ResourceManager.GetString("DeleteProjectDialogHeader", resourceCulture);
            }
        }
        
        public static string DeleteString {
            get {
                return ResourceManager.GetString("DeleteString", resourceCulture);
            }
        }
        
        public static string DetachDialogContent {
            get {
                return ResourceManager.GetString("DetachDialogContent", resourceCulture);
            }
        }
        
        public static string DetachDialogDetails {
            get {
                return ResourceManager.GetString("DetachDialogDetails", resourceCulture);
            }
        }
        
        public static string DetachDialogTitle {
            get {
                return ResourceManager.GetString("DetachDialogTitle", resourceCulture);
            }
        }
        
        public static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }
        
        public static string DeviceCatalogGroupingItemSyriTroDevices {
            get {
                return ResourceManager.GetString("DeviceCatalogGroupingItemSyriTroDevices", resourceCulture);
            }
        }
        
        public static string DeviceCatalogGroupingItemSyriTroFunctions {
            get {
                return ResourceManager.GetString("DeviceCatalogGroupingItemSyriTroFunctions", resourceCulture);
            }
        }
        
        public static string DeviceCatalogItemFieldDecsriptionFirmwareVersion {
            get {
                return ResourceManager.GetString("DeviceCatalogItemFieldDecsriptionFirmwareVersion", resourceCulture);
            }
        }
        
        public static string DeviceCatalogItemFieldDecsriptionHardwareVersion {
            get {
                return ResourceManager.GetString("DeviceCatalogItemFieldDecsriptionHardwareVersion", resourceCulture);
            }
        }
        
        public static string DeviceCatalogItemFieldDecsriptionType {
            get {
                return ResourceManager.GetString("DeviceCatalogItemFieldDecsriptionType", resourceCulture);
            }
        }
        
        public static string DeviceCatalogItemFieldDescriptionProductName {
            get {
                return ResourceManager.GetString("DeviceCatalogItemFieldDescriptionProductName", resourceCulture);
            }
        }
        
        public static string DeviceCatalogItemTitle {
            get {
                return ResourceManager.GetString("DeviceCatalogItemTitle", resourceCulture);
            }
        }
        
        public static string DeviceCatalogNavigateToFirmwareSettings {
            get {
                return ResourceManager.GetString("DeviceCatalogNavigateToFirmwareSettings", resourceCulture);
            }
        }
        
        public static string DeviceCommandCanceledByUser {
            get {
                return ResourceManager.GetString("DeviceCommandCanceledByUser", resourceCulture);
            }
        }
        
        public static string DeviceCommandExecutionCurrentlyNotPossible {
            get {
                return ResourceManager.GetString("DeviceCommandExecutionCurrentlyNotPossible", resourceCulture);
            }
        }
        
        public static string DeviceCommandFailedDueToTransportLayerFailure {
            get {
                return ResourceManager.GetString("DeviceCommandFailedDueToTransportLayerFailure", resourceCulture);
            }
        }
        
        public static string DeviceCommandFailedResourceUnavailable {
            get {
                return ResourceManager.GetString("DeviceCommandFailedResourceUnavailable", resourceCulture);
            }
        }
        
        public static string DeviceCommissioningErrorDetail {
            get {
                return ResourceManager.GetString("DeviceCommissioningErrorDetail", resourceCulture);
            }
        }
        
        public static string DeviceCredentialsForWrongDevice {
            get {
                return ResourceManager.GetString("DeviceCredentialsForWrongDevice", resourceCulture);
            }
        }
        
        public static string DeviceCredentialsIsNotValid {
            get {
                return ResourceManager.GetString("DeviceCredentialsIsNotValid", resourceCulture);
            }
        }
        
        public static string DeviceCredentialsUnknown {
            get {
                return ResourceManager.GetString("DeviceCredentialsUnknown", resourceCulture);
            }
        }
        
        public static string DeviceCredentialsValueIsNotValid {
            get {
                return ResourceManager.GetString("DeviceCredentialsValueIsNotValid", resourceCulture);
            }
        }
        
        public static string DeviceDataPoint {
            get {
                return ResourceManager.GetString("DeviceDataPoint", resourceCulture);
            }
        }
        
        public static string DeviceDiscoveryResolvingFailedFormatHelp1 {
            get {
                return ResourceManager.GetString("DeviceDiscoveryResolvingFailedFormatHelp1", resourceCulture);
            }
        }
        
        public static string DeviceDiscoveryResolvingFailedHelp2 {
            get {
                return ResourceManager.GetString("DeviceDiscoveryResolvingFailedHelp2", resourceCulture);
            }
        }
        
        public static string DeviceDownloaded {
            get {
                return ResourceManager.GetString("DeviceDownloaded", resourceCulture);
            }
        }
        
        public static string DeviceError {
            get {
                return ResourceManager.GetString("DeviceError", resourceCulture);
            }
        }
        
        public static string DeviceIsOffline {
            get {
                return ResourceManager.GetString("DeviceIsOffline", resourceCulture);
            }
        }
        
        public static string DeviceIsPasswordProtected {
            get {
                return ResourceManager.GetString("DeviceIsPasswordProtected", resourceCulture);
            }
        }
        
        public static string DeviceMacDescription {
            get {
                return ResourceManager.GetString("DeviceMacDescription", resourceCulture);
            }
        }
        
        public static string DeviceNameDescription {
            get {
                return ResourceManager.GetString("DeviceNameDescription", resourceCulture);
            }
        }
        
        public static string DeviceNotAvailable {
            get {
                return ResourceManager.GetString("DeviceNotAvailable", resourceCulture);
            }
        }
        
        public static string DeviceNotAvailableIpAddressText {
            get {
                return ResourceManager.GetString("DeviceNotAvailableIpAddressText", resourceCulture);
            }
        }
        
        public static string DevicePairDeviceSetConfigFailed {
            get {
                return ResourceManager.GetString("DevicePairDeviceSetConfigFailed", resourceCulture);
            }
        }
        
        public static string DevicePairDialogHeaderCommissioning {
            get {
                return ResourceManager.GetString("DevicePairDialogHeaderCommissioning", resourceCulture);
            }
        }
        
        public static string DevicePairDialogHeaderGeneral {
            get {
                return ResourceManager.GetString("DevicePairDialogHeaderGeneral", resourceCulture);
            }
        }
        
        public static string DevicePairFirmwareVersionMismatchError {
            get {
                return ResourceManager.GetString("DevicePairFirmwareVersionMismatchError", resourceCulture);
            }
        }
        
        public static string DevicePairNoProjectPartFoundError {
            get {
                return ResourceManager.GetString("DevicePairNoProjectPartFoundError", resourceCulture);
            }
        }
        
        public static string DevicePairWasCanceled {
            get {
                return ResourceManager.GetString("DevicePairWasCanceled", resourceCulture);
            }
        }
        
        public static string DeviceProjectValidatorHeader {
            get {
                return ResourceManager.GetString("DeviceProjectValidatorHeader", resourceCulture);
            }
        }
        
        public static string DeviceProjectValidatorMessage {
            get {
                return ResourceManager.GetString("DeviceProjectValidatorMessage", resourceCulture);
            }
        }
        
        public static string DeviceReturnsErrorMessage {
            get {
                return ResourceManager.GetString("DeviceReturnsErrorMessage", resourceCulture);
            }
        }
        
        public static string Devices {
            get {
                return ResourceManager.GetString("Devices", resourceCulture);
            }
        }
        
        public static string DevicesNotSupportingIntercom {
            get {
                return ResourceManager.GetString("DevicesNotSupportingIntercom", resourceCulture);
            }
        }
        
        public static string DevicesNumber {
            get {
                return ResourceManager.GetString("DevicesNumber", resourceCulture);
            }
        }
        
        public static string DeviceTile {
            get {
                return ResourceManager.GetString("DeviceTile", resourceCulture);
            }
        }
        
        public static string DeviceTile_Name_DefaultTile {
            get {
                return ResourceManager.GetString("DeviceTile_Name_DefaultTile", resourceCulture);
            }
        }
        
        public static string DeviceTypeDescription {
            get {
                return ResourceManager.GetString("DeviceTypeDescription", resourceCulture);
            }
        }
        
        public static string DeviceWarning {
            get {
                return ResourceManager.GetString("DeviceWarning", resourceCulture);
            }
        }
        
        public static string DeviceWithAddressNotResponding {
            get {
                return ResourceManager.GetString("DeviceWithAddressNotResponding", resourceCulture);
            }
        }
        
        public static string DialogContentAtLeastOneDataPointNotFound {
            get {
                return ResourceManager.GetString("DialogContentAtLeastOneDataPointNotFound", resourceCulture);
            }
        }
        
        public static string DialogContentSourceDataPointsNotFound {
            get {
                return ResourceManager.GetString("DialogContentSourceDataPointsNotFound", resourceCulture);
            }
        }
        
        public static string DialogTitleAtLeastOneDataPointNotFound {
            get {
                return ResourceManager.GetString("DialogTitleAtLeastOneDataPointNotFound", resourceCulture);
            }
        }
        
        public static string DialogTitleSourceDataPointsNotFound {
            get {
                return ResourceManager.GetString("DialogTitleSourceDataPointsNotFound", resourceCulture);
            }
        }
        
        public static string DiningRoom {
            get {
                return ResourceManager.GetString("DiningRoom", resourceCulture);
            }
        }
        
        public static string DisableKnxIpRemoteAccess {
            get {
                return ResourceManager.GetString("DisableKnxIpRemoteAccess", resourceCulture);
            }
        }
        
        public static string DiscoveredDeviceDeviceStateText {
            get {
                return ResourceManager.GetString("DiscoveredDeviceDeviceStateText", resourceCulture);
            }
        }
        
        public static string DiscoveredDeviceFieldDecsriptionFirmwareVersion {
            get {
                return ResourceManager.GetString("DiscoveredDeviceFieldDecsriptionFirmwareVersion", resourceCulture);
            }
        }
        
        public static string DiscoveredDeviceFieldDecsriptionIpAddress {
            get {
                return ResourceManager.GetString("DiscoveredDeviceFieldDecsriptionIpAddress", resourceCulture);
            }
        }
        
        public static string DiscoveredDeviceFieldDecsriptionMacAddress {
            get {
                return ResourceManager.GetString("DiscoveredDeviceFieldDecsriptionMacAddress", resourceCulture);
            }
        }
        
        public static string DiscoveredDeviceFieldDecsriptionProductName {
            get {
                return ResourceManager.GetString("DiscoveredDeviceFieldDecsriptionProductName", resourceCulture);
            }
        }
        
        public static string DiscoveredDeviceFieldDecsriptionType {
            get {
                return ResourceManager.GetString("DiscoveredDeviceFieldDecsriptionType", resourceCulture);
            }
        }
        
        public static string DiscoveredDeviceFieldDescriptionDeviceId {
            get {
                return ResourceManager.GetString("DiscoveredDeviceFieldDescriptionDeviceId", resourceCulture);
            }
        }
        
        public static string DiscoveredDeviceFieldDescriptionLogicalDeviceName {
            get {
                return ResourceManager.GetString("DiscoveredDeviceFieldDescriptionLogicalDeviceName", resourceCulture);
            }
        }
        
        public static string DiscoveredDeviceViewModelTitle {
            get {
                return ResourceManager.GetString("DiscoveredDeviceViewModelTitle", resourceCulture);
            }
        }
        
        public static string Dns {
            get {
                return ResourceManager.GetString("Dns", resourceCulture);
            }
        }
        
        public static string DnsSecondary {
            get {
                return ResourceManager.GetString("DnsSecondary", resourceCulture);
            }
        }
        
        public static string Documentation {
            get {
                return ResourceManager.GetString("Documentation", resourceCulture);
            }
        }
        
        public static string DoNotDisconnectPower {
            get {
                return ResourceManager.GetString("DoNotDisconnectPower", resourceCulture);
            }
        }
        
        public static string DoorCommunicationSystemConnectionNameEmptyMessage {
            get {
                return ResourceManager.GetString("DoorCommunicationSystemConnectionNameEmptyMessage", resourceCulture);
            }
        }
        
        public static string DoorCommunicationTileName {
            get {
                return ResourceManager.GetString("DoorCommunicationTileName", resourceCulture);
            }
        }
        
        public static string DoorCommunicationValidatorSource {
            get {
                return ResourceManager.GetString("DoorCommunicationValidatorSource", resourceCulture);
            }
        }
        
        public static string DoorLockWireless {
            get {
                return ResourceManager.GetString("DoorLockWireless", resourceCulture);
            }
        }
        
        public static string DoorModuleModeBlockingDevice {
            get {
                return ResourceManager.GetString("DoorModuleModeBlockingDevice", resourceCulture);
            }
        }
        
        public static string DoorModuleModeBlockLock {
            get {
                return ResourceManager.GetString("DoorModuleModeBlockLock", resourceCulture);
            }
        }
        
        public static string DoorModuleModeNone {
            get {
                return ResourceManager.GetString("DoorModuleModeNone", resourceCulture);
            }
        }
        
        public static string DoorWindowContact {
            get {
                return ResourceManager.GetString("DoorWindowContact", resourceCulture);
            }
        }
        
        public static string DoorWindowContactWireless {
            get {
                return ResourceManager.GetString("DoorWindowContactWireless", resourceCulture);
            }
        }
        
        public static string DoubleSizeString {
            get {
                return ResourceManager.GetString("DoubleSizeString", resourceCulture);
            }
        }
        
        public static string DowngradeAndOverwrite {
            get {
                return ResourceManager.GetString("DowngradeAndOverwrite", resourceCulture);
            }
        }
        
        public static string DowngradeAndStart {
            get {
                return ResourceManager.GetString("DowngradeAndStart", resourceCulture);
            }
        }
        
        public static string DownloadCanceledMessage {
            get {
                return ResourceManager.GetString("DownloadCanceledMessage", resourceCulture);
            }
        }
        
        public static string DownloadExportProjectFailed {
            get {
                return ResourceManager.GetString("DownloadExportProjectFailed", resourceCulture);
            }
        }
        
        public static string DownloadExportProjectFailedDetails {
            get {
                return ResourceManager.GetString("DownloadExportProjectFailedDetails", resourceCulture);
            }
        }
        
        public static string DownloadFailedMessage {
            get {
                return ResourceManager.GetString("DownloadFailedMessage", resourceCulture);
            }
        }
        
        public static string DownloadInProgressMessage {
            get {
                return ResourceManager.GetString("DownloadInProgressMessage", resourceCulture);
            }
        }
        
        public static string DownloadProjectFailed {
            get {
                return ResourceManager.GetString("DownloadProjectFailed", resourceCulture);
            }
        }
        
        public static string DownloadProjectSucceeded {
            get {
                return ResourceManager.GetString("DownloadProjectSucceeded", resourceCulture);
            }
        }
        
        public static string DownloadSucceededMessage {
            get {
                return ResourceManager.GetString("DownloadSucceededMessage", resourceCulture);
            }
        }
        
        public static string DownloadWarningMessage {
            get {
                return ResourceManager.GetString("DownloadWarningMessage", resourceCulture);
            }
        }
        
        public static string DownloadWorkInProgressPluginButtonContent {
            get {
                return ResourceManager.GetString("DownloadWorkInProgressPluginButtonContent", resourceCulture);
            }
        }
        
        public static string DownloadWorkInProgressPluginDescription {
            get {
                return ResourceManager.GetString("DownloadWorkInProgressPluginDescription", resourceCulture);
            }
        }
        
        public static string DownloadWorkInProgressPluginTitle {
            get {
                return ResourceManager.GetString("DownloadWorkInProgressPluginTitle", resourceCulture);
            }
        }
        
        public static string DuplicateAsNewProject {
            get {
                return ResourceManager.GetString("DuplicateAsNewProject", resourceCulture);
            }
        }
        
        public static string DuplicatedDataPointName {
            get {
                return ResourceManager.GetString("DuplicatedDataPointName", resourceCulture);
            }
        }
        
        public static string DuplicateError {
            get {
                return ResourceManager.GetString("DuplicateError", resourceCulture);
            }
        }
    }
}
