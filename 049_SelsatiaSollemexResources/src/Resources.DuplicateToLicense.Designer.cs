namespace Selsatia.Sollemex.Resources {
    public partial class Resources {
        
        public static string DuplicateErrorWithHint {
            get {
                return ResourceManager.GetString("DuplicateErrorWithHint", resourceCulture);
            }
        }
        
        public static string DuplicateProject {
            get {
                return ResourceManager.GetString("DuplicateProject", resourceCulture);
            }
        }
        
        public static string DuplicationInProgress_Content {
            get {
                return ResourceManager.GetString("DuplicationInProgress_Content", resourceCulture);
            }
        }
        
        public static string DuplicationInProgress_Title {
            get {
                return ResourceManager.GetString("DuplicationInProgress_Title", resourceCulture);
            }
        }
        
        public static string DynamicViewModelSubTypeExceptionText {
            get {
                return ResourceManager.GetString("DynamicViewModelSubTypeExceptionText", resourceCulture);
            }
        }
        
        public static string DynamicViewModelTypeExceptionText {
            get {
                return ResourceManager.GetString("DynamicViewModelTypeExceptionText", resourceCulture);
            }
        }
        
        public static string DynDnsHelpText {
            get {
                return ResourceManager.GetString("DynDnsHelpText", resourceCulture);
            }
        }

        public static string EmailAddressEmpty {
            get {
                return ResourceManager.GetString("EmailAddressEmpty", resourceCulture);
            }
        }
        
        public static string EmailAddressHintEmptyList {
            get {
                return ResourceManager.GetString("EmailAddressHintEmptyList", resourceCulture);
            }
        }
        
        public static string EmailAddressHintNoClient {
            get {
                return ResourceManager.GetString("EmailAddressHintNoClient", resourceCulture);
            }
        }
        
        public static string EmailAddressNotValid {
            get {
                return ResourceManager.GetString("EmailAddressNotValid", resourceCulture);
            }
        }
        
        public static string EModeSettingName {
            get {
                return ResourceManager.GetString("EModeSettingName", resourceCulture);
            }
        }
        
        public static string EmptyDataPointName {
            get {
                return ResourceManager.GetString("EmptyDataPointName", resourceCulture);
            }
        }
        
        public static string EnableGroupByTextForDeviceDatapointlist {
            get {
                return ResourceManager.GetString("EnableGroupByTextForDeviceDatapointlist", resourceCulture);
            }
        }
        
        public static string EnableKnxIpRemoteAccess {
            get {
                return ResourceManager.GetString("EnableKnxIpRemoteAccess", resourceCulture);
            }
        }
        
        public static string EndUserDocumentationGeneratingText {
            get {
                return ResourceManager.GetString("EndUserDocumentationGeneratingText", resourceCulture);
            }
        }
        
        public static string EndUserDocumentationTileDescription {
            get {
                return ResourceManager.GetString("EndUserDocumentationTileDescription", resourceCulture);
            }
        }
        
        public static string EndUserDocumentationTileName {
            get {
                return ResourceManager.GetString("EndUserDocumentationTileName", resourceCulture);
            }
        }
        
        public static string enGB {
            get {
                return ResourceManager.GetString("enGB", resourceCulture);
            }
        }
        
        public static string England {
            get {
                return ResourceManager.GetString("England", resourceCulture);
            }
        }
        
        public static string EnteredHardwareIdNotMatchingTypeCode {
            get {
                return ResourceManager.GetString("EnteredHardwareIdNotMatchingTypeCode", resourceCulture);
            }
        }
        
        public static string EnterPasswordDialogTitle {
            get {
                return ResourceManager.GetString("EnterPasswordDialogTitle", resourceCulture);
            }
        }
        
        public static string EntityCopy {
            get {
                return ResourceManager.GetString("EntityCopy", resourceCulture);
            }
        }
        
        public static string Entrance {
            get {
                return ResourceManager.GetString("Entrance", resourceCulture);
            }
        }
        
        public static string enUS {
            get {
                return ResourceManager.GetString("enUS", resourceCulture);
            }
        }
        
        public static string ErrorGettingVersionInfoFromTelerik {
            get {
                return ResourceManager.GetString("ErrorGettingVersionInfoFromTelerik", resourceCulture);
            }
        }
        
        public static string ErrorPairingDeviceContent {
            get {
                return ResourceManager.GetString("ErrorPairingDeviceContent", resourceCulture);
            }
        }
        
        public static string ErrorPairingDeviceTitle {
            get {
                return ResourceManager.GetString("ErrorPairingDeviceTitle", resourceCulture);
            }
        }
        
        public static string Everyone {
            get {
                return ResourceManager.GetString("Everyone", resourceCulture);
            }
        }
        
        public static string ExerciseRoom {
            get {
                return ResourceManager.GetString("ExerciseRoom", resourceCulture);
            }
        }
        
        public static string ExportProjectNoPasswordSuffix {
            get {
                return ResourceManager.GetString("ExportProjectNoPasswordSuffix", resourceCulture);
            }
        }
        
        public static string ExportProjectWithPasswordSuffix {
            get {
                return ResourceManager.GetString("ExportProjectWithPasswordSuffix", resourceCulture);
            }
        }
        
        public static string ExportToolManufacturer {
            get {
                return ResourceManager.GetString("ExportToolManufacturer", resourceCulture);
            }
        }
        
        public static string ExportToolName {
            get {
                return ResourceManager.GetString("ExportToolName", resourceCulture);
            }
        }
        
        public static string ExportToolVersion {
            get {
                return ResourceManager.GetString("ExportToolVersion", resourceCulture);
            }
        }
        
        public static string fiFI {
            get {
                return ResourceManager.GetString("fiFI", resourceCulture);
            }
        }
        
        public static string FileContainer {
            get {
                return ResourceManager.GetString("FileContainer", resourceCulture);
            }
        }
        
        public static string FileInUsageException {
            get {
                return ResourceManager.GetString("FileInUsageException", resourceCulture);
            }
        }
        
        public static string FileInUsageReason {
            get {
                return ResourceManager.GetString("FileInUsageReason", resourceCulture);
            }
        }
        
        public static string Firmware {
            get {
                return ResourceManager.GetString("Firmware", resourceCulture);
            }
        }
        
        public static string FirmwareIssueContentApplicationOutdated {
            get {
                return ResourceManager.GetString("FirmwareIssueContentApplicationOutdated", resourceCulture);
            }
        }
        
        public static string FirmwareIssueContentFirmwareMissing {
            get {
                return ResourceManager.GetString("FirmwareIssueContentFirmwareMissing", resourceCulture);
            }
        }
        
        public static string FirmwareIssueContentObvobexOutdated {
            get {
                return ResourceManager.GetString("FirmwareIssueContentObvobexOutdated", resourceCulture);
            }
        }
        
        public static string FirmwareIssueContentTemplateMismatch {
            get {
                return ResourceManager.GetString("FirmwareIssueContentTemplateMismatch", resourceCulture);
            }
        }
        
        public static string FirmwareIssueContentTemplateOutdated {
            get {
                return ResourceManager.GetString("FirmwareIssueContentTemplateOutdated", resourceCulture);
            }
        }
        
        public static string FirmwareIssueContentUpdateDevice {
            get {
                return ResourceManager.GetString("FirmwareIssueContentUpdateDevice", resourceCulture);
            }
        }
        
        public static string FirmwareIssueContentUpdateTemplate {
            get {
                return ResourceManager.GetString("FirmwareIssueContentUpdateTemplate", resourceCulture);
            }
        }
        
        public static string FirmwareIssueHeaderFirmwareMissing {
            get {
                return ResourceManager.GetString("FirmwareIssueHeaderFirmwareMissing", resourceCulture);
            }
        }
        
        public static string FirmwareIssueHeaderNotCompatibleAddress {
            get {
                return ResourceManager.GetString("FirmwareIssueHeaderNotCompatibleAddress", resourceCulture);
            }
        }
        
        public static string FirmwareIssueHeaderNotCompatibleVersion {
            get {
                return ResourceManager.GetString("FirmwareIssueHeaderNotCompatibleVersion", resourceCulture);
            }
        }
        
        public static string FirmwarePackageMissing {
            get {
                return ResourceManager.GetString("FirmwarePackageMissing", resourceCulture);
            }
        }
        
        public static string FirmwareProjectUpdateFailedDownloadEntry {
            get {
                return ResourceManager.GetString("FirmwareProjectUpdateFailedDownloadEntry", resourceCulture);
            }
        }
        
        public static string FirmwareProjectUpdateFailedUpdateEntry {
            get {
                return ResourceManager.GetString("FirmwareProjectUpdateFailedUpdateEntry", resourceCulture);
            }
        }
        
        public static string FirmwareProjectUpdateSuccessEntry {
            get {
                return ResourceManager.GetString("FirmwareProjectUpdateSuccessEntry", resourceCulture);
            }
        }
        
        public static string FirmwareUpdateAdviceForAS2 {
            get {
                return ResourceManager.GetString("FirmwareUpdateAdviceForAS2", resourceCulture);
            }
        }
        
        public static string FirmwareUpdateCatalogDownloadRequiredHint {
            get {
                return ResourceManager.GetString("FirmwareUpdateCatalogDownloadRequiredHint", resourceCulture);
            }
        }
        
        public static string FirmwareUpdateFailed {
            get {
                return ResourceManager.GetString("FirmwareUpdateFailed", resourceCulture);
            }
        }
        
        public static string FirmwareUpdateRequiredVersion {
            get {
                return ResourceManager.GetString("FirmwareUpdateRequiredVersion", resourceCulture);
            }
        }
        
        public static string FirmwareUpdateRequiredVersionText {
            get {
                return ResourceManager.GetString("FirmwareUpdateRequiredVersionText", resourceCulture);
            }
        }
        
        public static string FirmwareUpdateUnavailableDowngrade {
            get {
                return ResourceManager.GetString("FirmwareUpdateUnavailableDowngrade", resourceCulture);
            }
        }
        
        public static string FirmwareUpdateUnavailableInUse {
            get {
                return ResourceManager.GetString("FirmwareUpdateUnavailableInUse", resourceCulture);
            }
        }
        
        public static string FirmwareUpdateUnavailableNewerObvobexVersion {
            get {
                return ResourceManager.GetString("FirmwareUpdateUnavailableNewerObvobexVersion", resourceCulture);
            }
        }
        
        public static string FirmwareUpdateUnavailableOlderObvobexVersion {
            get {
                return ResourceManager.GetString("FirmwareUpdateUnavailableOlderObvobexVersion", resourceCulture);
            }
        }
        
        public static string FirmwareUpdateViaSdaConfirmationText {
            get {
                return ResourceManager.GetString("FirmwareUpdateViaSdaConfirmationText", resourceCulture);
            }
        }
        
        public static string FirmwareUpdateViaSdaDeclineText {
            get {
                return ResourceManager.GetString("FirmwareUpdateViaSdaDeclineText", resourceCulture);
            }
        }
        
        public static string FirmwareUpdateViaSdaDialogHeader {
            get {
                return ResourceManager.GetString("FirmwareUpdateViaSdaDialogHeader", resourceCulture);
            }
        }
        
        public static string FirmwareUpdateViaSdaInfoContent {
            get {
                return ResourceManager.GetString("FirmwareUpdateViaSdaInfoContent", resourceCulture);
            }
        }
        
        public static string FirstFloor {
            get {
                return ResourceManager.GetString("FirstFloor", resourceCulture);
            }
        }
        
        public static string FitnessRoom {
            get {
                return ResourceManager.GetString("FitnessRoom", resourceCulture);
            }
        }
        
        public static string Floor {
            get {
                return ResourceManager.GetString("Floor", resourceCulture);
            }
        }
        
        public static string ForeignBusScanMessageAborted {
            get {
                return ResourceManager.GetString("ForeignBusScanMessageAborted", resourceCulture);
            }
        }
        
        public static string ForeignBusScanMessageSuccess {
            get {
                return ResourceManager.GetString("ForeignBusScanMessageSuccess", resourceCulture);
            }
        }
        
        public static string ForExampleAbbr {
            get {
                return ResourceManager.GetString("ForExampleAbbr", resourceCulture);
            }
        }
        
        public static string France {
            get {
                return ResourceManager.GetString("France", resourceCulture);
            }
        }
        
        public static string frFR {
            get {
                return ResourceManager.GetString("frFR", resourceCulture);
            }
        }
        
        public static string FullscreenmodeMessage {
            get {
                return ResourceManager.GetString("FullscreenmodeMessage", resourceCulture);
            }
        }
        
        public static string Function {
            get {
                return ResourceManager.GetString("Function", resourceCulture);
            }
        }
        
        public static string FunctionChannelAssignmentHeader {
            get {
                return ResourceManager.GetString("FunctionChannelAssignmentHeader", resourceCulture);
            }
        }
        
        public static string FunctionDatapointValidatorHeaderName {
            get {
                return ResourceManager.GetString("FunctionDatapointValidatorHeaderName", resourceCulture);
            }
        }
        
        public static string FunctionDuplicationRestrictionErrorMessage {
            get {
                return ResourceManager.GetString("FunctionDuplicationRestrictionErrorMessage", resourceCulture);
            }
        }
        
        public static string FunctionsHintLicensedAlmostReached {
            get {
                return ResourceManager.GetString("FunctionsHintLicensedAlmostReached", resourceCulture);
            }
        }
        
        public static string FunctionsHintLicensedReached {
            get {
                return ResourceManager.GetString("FunctionsHintLicensedReached", resourceCulture);
            }
        }
        
        public static string FunctionsHintMaximumReached {
            get {
                return ResourceManager.GetString("FunctionsHintMaximumReached", resourceCulture);
            }
        }
        
        public static string FunctionsLicenseErrorMessage {
            get {
                return ResourceManager.GetString("FunctionsLicenseErrorMessage", resourceCulture);
            }
        }
        
        public static string FunctionsLicenseOverMaxErrorMessage {
            get {
                return ResourceManager.GetString("FunctionsLicenseOverMaxErrorMessage", resourceCulture);
            }
        }
        
        public static string FunctionsLicenseWarningMessage {
            get {
                return ResourceManager.GetString("FunctionsLicenseWarningMessage", resourceCulture);
            }
        }
        
        public static string FunctionTimerReferenceRuleFailed {
            get {
                return ResourceManager.GetString("FunctionTimerReferenceRuleFailed", resourceCulture);
            }
        }
        
        public static string Garage {
            get {
                return ResourceManager.GetString("Garage", resourceCulture);
            }
        }
        
        public static string Garden {
            get {
                return ResourceManager.GetString("Garden", resourceCulture);
            }
        }
        
        public static string GdsObjectMoved {
            get {
                return ResourceManager.GetString("GdsObjectMoved", resourceCulture);
            }
        }
        
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        public static string GeneralSettings {
            get {
                return ResourceManager.GetString("GeneralSettings", resourceCulture);
            }
        }
        
        public static string GenericComponent {
            get {
                return ResourceManager.GetString("GenericComponent", resourceCulture);
            }
        }
        
        public static string GenericSubComponent {
            get {
                return ResourceManager.GetString("GenericSubComponent", resourceCulture);
            }
        }
        
        public static string GenericUpdatedFrom {
            get {
                return ResourceManager.GetString("GenericUpdatedFrom", resourceCulture);
            }
        }
        
        public static string GeographicInformation {
            get {
                return ResourceManager.GetString("GeographicInformation", resourceCulture);
            }
        }
        
        public static string Germany {
            get {
                return ResourceManager.GetString("Germany", resourceCulture);
            }
        }
        
        public static string GetDeviceConfigErrorDetail {
            get {
                return ResourceManager.GetString("GetDeviceConfigErrorDetail", resourceCulture);
            }
        }
        
        public static string SelsatiaDownloadMissingFirmwareUrl {
            get {
                return ResourceManager.GetString("SelsatiaDownloadMissingFirmwareUrl", resourceCulture);
            }
        }
        
        public static string SyriTroCertificateProviderCertificateInvalid {
            get {
                return ResourceManager.GetString("SyriTroCertificateProviderCertificateInvalid", resourceCulture);
            }
        }
        
        public static string SyriTroCertificateProviderNoMatchingParameter {
            get {
                return ResourceManager.GetString("SyriTroCertificateProviderNoMatchingParameter", resourceCulture);
            }
        }
        
        public static string SyriTroCertificateProviderNoValidityExpressionOnParameter {
            get {
                return ResourceManager.GetString("SyriTroCertificateProviderNoValidityExpressionOnParameter", resourceCulture);
            }
        }
        
        public static string SyriTroConfigurationProcessState {
            get {
                return ResourceManager.GetString("SyriTroConfigurationProcessState", resourceCulture);
            }
        }
        
        public static string SyriTroDiagPageTileName {
            get {
                return ResourceManager.GetString("SyriTroDiagPageTileName", resourceCulture);
            }
        }
        
        public static string SelsatiaPortalValidatorHostName {
            get {
                return ResourceManager.GetString("SelsatiaPortalValidatorHostName", resourceCulture);
            }
        }
        
        public static string SelsatiaPortalValidatorHostPassword {
            get {
                return ResourceManager.GetString("SelsatiaPortalValidatorHostPassword", resourceCulture);
            }
        }

        public static string SelsatiaPortalValidatorSource {
            get {
                return ResourceManager.GetString("SelsatiaPortalValidatorSource", resourceCulture);
            }
        }
        
        public static string SelsatiaPortalValidatorVpnServerName {
            get {
                return ResourceManager.GetString("SelsatiaPortalValidatorVpnServerName", resourceCulture);
            }
        }

        public static string GlassBreakDetector {
            get {
                return ResourceManager.GetString("GlassBreakDetector", resourceCulture);
            }
        }
        
        public static string GlassBreakDetectorWireless {
            get {
                return ResourceManager.GetString("GlassBreakDetectorWireless", resourceCulture);
            }
        }
        
        public static string OBVOBEXCrashReport {
            get {
                return ResourceManager.GetString("OBVOBEXCrashReport", resourceCulture);
            }
        }
        
        public static string ObvobexExtension {
            get {
                return ResourceManager.GetString("ObvobexExtension", resourceCulture);
            }
        }
        
        public static string ObvobexProjectLogs {
            get {
                return ResourceManager.GetString("ObvobexProjectLogs", resourceCulture);
            }
        }
        
        public static string ObvobexProjects {
            get {
                return ResourceManager.GetString("ObvobexProjects", resourceCulture);
            }
        }
        
        public static string ObvobexProjectTemplate {
            get {
                return ResourceManager.GetString("ObvobexProjectTemplate", resourceCulture);
            }
        }
        
        public static string ObvobexProjectTemplateExtension {
            get {
                return ResourceManager.GetString("ObvobexProjectTemplateExtension", resourceCulture);
            }
        }
        
        public static string OBVOBEXReleaseApplicationName {
            get {
                return ResourceManager.GetString("OBVOBEXReleaseApplicationName", resourceCulture);
            }
        }
        
        public static string GroundFloor {
            get {
                return ResourceManager.GetString("GroundFloor", resourceCulture);
            }
        }
        
        public static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }
        
        public static string GroupAddress {
            get {
                return ResourceManager.GetString("GroupAddress", resourceCulture);
            }
        }
        
        public static string GroupingHeaderFunctionTimer {
            get {
                return ResourceManager.GetString("GroupingHeaderFunctionTimer", resourceCulture);
            }
        }
        
        public static string GroupingHeaderScenes {
            get {
                return ResourceManager.GetString("GroupingHeaderScenes", resourceCulture);
            }
        }
        
        public static string GroupingHeaderSwitchTimes {
            get {
                return ResourceManager.GetString("GroupingHeaderSwitchTimes", resourceCulture);
            }
        }
        
        public static string GroupingHeaderSwitchTimeSets {
            get {
                return ResourceManager.GetString("GroupingHeaderSwitchTimeSets", resourceCulture);
            }
        }
        
        public static string GroupingHeaderTimers {
            get {
                return ResourceManager.GetString("GroupingHeaderTimers", resourceCulture);
            }
        }
        
        public static string GroupToolTipString {
            get {
                return ResourceManager.GetString("GroupToolTipString", resourceCulture);
            }
        }
        
        public static string GsmSms {
            get {
                return ResourceManager.GetString("GsmSms", resourceCulture);
            }
        }
        
        public static string GsmVoice {
            get {
                return ResourceManager.GetString("GsmVoice", resourceCulture);
            }
        }
        
        public static string Guest {
            get {
                return ResourceManager.GetString("Guest", resourceCulture);
            }
        }
        
        public static string Guests {
            get {
                return ResourceManager.GetString("Guests", resourceCulture);
            }
        }
        
        public static string HardwareMustBeUnique {
            get {
                return ResourceManager.GetString("HardwareMustBeUnique", resourceCulture);
            }
        }
        
        public static string HardwareMustNotBeEmpyt {
            get {
                return ResourceManager.GetString("HardwareMustNotBeEmpyt", resourceCulture);
            }
        }
        
        public static string HelpPageNotFoundException {
            get {
                return ResourceManager.GetString("HelpPageNotFoundException", resourceCulture);
            }
        }
        
        public static string HintCheckThePhysicalNetworkConnection {
            get {
                return ResourceManager.GetString("HintCheckThePhysicalNetworkConnection", resourceCulture);
            }
        }
        
        public static string HintErrorCheckTheDetailsReturnedByDevice {
            get {
                return ResourceManager.GetString("HintErrorCheckTheDetailsReturnedByDevice", resourceCulture);
            }
        }
        
        public static string HintGeneric {
            get {
                return ResourceManager.GetString("HintGeneric", resourceCulture);
            }
        }
        
        public static string HintWarningCheckTheDetailsReturnedByDevice {
            get {
                return ResourceManager.GetString("HintWarningCheckTheDetailsReturnedByDevice", resourceCulture);
            }
        }
        
        public static string History {
            get {
                return ResourceManager.GetString("History", resourceCulture);
            }
        }
        
        public static string HistoryActionConverted {
            get {
                return ResourceManager.GetString("HistoryActionConverted", resourceCulture);
            }
        }
        
        public static string HistoryActionCopieAndConverted {
            get {
                return ResourceManager.GetString("HistoryActionCopieAndConverted", resourceCulture);
            }
        }
        
        public static string HistoryActionCreated {
            get {
                return ResourceManager.GetString("HistoryActionCreated", resourceCulture);
            }
        }
        
        public static string HistoryActionCreatedFromTemplate {
            get {
                return ResourceManager.GetString("HistoryActionCreatedFromTemplate", resourceCulture);
            }
        }
        
        public static string HistoryActionDuplicated {
            get {
                return ResourceManager.GetString("HistoryActionDuplicated", resourceCulture);
            }
        }
        
        public static string HistoryActionImported {
            get {
                return ResourceManager.GetString("HistoryActionImported", resourceCulture);
            }
        }
        
        public static string HistoryEntryMultipleParameterUpdateForChannelRef {
            get {
                return ResourceManager.GetString("HistoryEntryMultipleParameterUpdateForChannelRef", resourceCulture);
            }
        }
        
        public static string HistoryEntryMultipleParameterUpdateForComponent {
            get {
                return ResourceManager.GetString("HistoryEntryMultipleParameterUpdateForComponent", resourceCulture);
            }
        }
        
        public static string HistoryEntryMultipleParameterUpdateForDevice {
            get {
                return ResourceManager.GetString("HistoryEntryMultipleParameterUpdateForDevice", resourceCulture);
            }
        }
        
        public static string HistoryEntryMultipleParameterUpdateForFunction {
            get {
                return ResourceManager.GetString("HistoryEntryMultipleParameterUpdateForFunction", resourceCulture);
            }
        }
        
        public static string HistoryEntryMultipleParameterUpdateForModule {
            get {
                return ResourceManager.GetString("HistoryEntryMultipleParameterUpdateForModule", resourceCulture);
            }
        }
        
        public static string HistoryEntryMultipleParameterUpdateForObject {
            get {
                return ResourceManager.GetString("HistoryEntryMultipleParameterUpdateForObject", resourceCulture);
            }
        }
        
        public static string Hvac {
            get {
                return ResourceManager.GetString("Hvac", resourceCulture);
            }
        }
        
        public static string Ignore {
            get {
                return ResourceManager.GetString("Ignore", resourceCulture);
            }
        }
        
        public static string IllegalCountOfLocatedComponents {
            get {
                return ResourceManager.GetString("IllegalCountOfLocatedComponents", resourceCulture);
            }
        }
        
        public static string Images {
            get {
                return ResourceManager.GetString("Images", resourceCulture);
            }
        }
        
        public static string ImportableObvobexProjects {
            get {
                return ResourceManager.GetString("ImportableObvobexProjects", resourceCulture);
            }
        }
        
        public static string ImportConfigLocationDcsDoorstations {
            get {
                return ResourceManager.GetString("ImportConfigLocationDcsDoorstations", resourceCulture);
            }
        }
        
        public static string ImportConfigLocationDcsHomestations {
            get {
                return ResourceManager.GetString("ImportConfigLocationDcsHomestations", resourceCulture);
            }
        }
        
        public static string ImportConfigLocationDcsLine {
            get {
                return ResourceManager.GetString("ImportConfigLocationDcsLine", resourceCulture);
            }
        }
        
        public static string ImportConfigLocationDcsLine1 {
            get {
                return ResourceManager.GetString("ImportConfigLocationDcsLine1", resourceCulture);
            }
        }
        
        public static string ImportConfigLocationDcsSystems {
            get {
                return ResourceManager.GetString("ImportConfigLocationDcsSystems", resourceCulture);
            }
        }
        
        public static string ImportFailed {
            get {
                return ResourceManager.GetString("ImportFailed", resourceCulture);
            }
        }
        
        public static string ImportFailedFailedHint {
            get {
                return ResourceManager.GetString("ImportFailedFailedHint", resourceCulture);
            }
        }
        
        public static string ImportKnxGroupAddresses {
            get {
                return ResourceManager.GetString("ImportKnxGroupAddresses", resourceCulture);
            }
        }
        
        public static string IncompatibleConfigurationChannel {
            get {
                return ResourceManager.GetString("IncompatibleConfigurationChannel", resourceCulture);
            }
        }
        
        public static string IncompatibleFirmware {
            get {
                return ResourceManager.GetString("IncompatibleFirmware", resourceCulture);
            }
        }
        
        public static string IncompatibleHardware {
            get {
                return ResourceManager.GetString("IncompatibleHardware", resourceCulture);
            }
        }
        
        public static string Installer {
            get {
                return ResourceManager.GetString("Installer", resourceCulture);
            }
        }
        
        public static string InstallerNotesTooLong {
            get {
                return ResourceManager.GetString("InstallerNotesTooLong", resourceCulture);
            }
        }
        
        public static string InstallerRemoteAccessNeedsCommissioning {
            get {
                return ResourceManager.GetString("InstallerRemoteAccessNeedsCommissioning", resourceCulture);
            }
        }
        
        public static string InstallerRemoteAccessRemoved {
            get {
                return ResourceManager.GetString("InstallerRemoteAccessRemoved", resourceCulture);
            }
        }
        
        public static string InstallerRemoteAccessSetUp {
            get {
                return ResourceManager.GetString("InstallerRemoteAccessSetUp", resourceCulture);
            }
        }
        
        public static string InstallerRemoteAccessTermsOfUse {
            get {
                return ResourceManager.GetString("InstallerRemoteAccessTermsOfUse", resourceCulture);
            }
        }
        
        public static string Installers {
            get {
                return ResourceManager.GetString("Installers", resourceCulture);
            }
        }
        
        public static string IntercomDeviceErrorDetails {
            get {
                return ResourceManager.GetString("IntercomDeviceErrorDetails", resourceCulture);
            }
        }
        
        public static string IntercomMessageAllDevicesNotReady {
            get {
                return ResourceManager.GetString("IntercomMessageAllDevicesNotReady", resourceCulture);
            }
        }
        
        public static string IntercomMessageAllDevicesOnline {
            get {
                return ResourceManager.GetString("IntercomMessageAllDevicesOnline", resourceCulture);
            }
        }
        
        public static string IntercomMessageDeviceLocked {
            get {
                return ResourceManager.GetString("IntercomMessageDeviceLocked", resourceCulture);
            }
        }
        
        public static string IntercomMessageDeviceNotReady {
            get {
                return ResourceManager.GetString("IntercomMessageDeviceNotReady", resourceCulture);
            }
        }
        
        public static string IntercomMessageDevicePossibleOffline {
            get {
                return ResourceManager.GetString("IntercomMessageDevicePossibleOffline", resourceCulture);
            }
        }
        
        public static string IntercomMessageDeviceToolTip {
            get {
                return ResourceManager.GetString("IntercomMessageDeviceToolTip", resourceCulture);
            }
        }
        
        public static string IntercomMessageDeviceUnlocked {
            get {
                return ResourceManager.GetString("IntercomMessageDeviceUnlocked", resourceCulture);
            }
        }
        
        public static string IntercomMessageSomeDeviceNotReady {
            get {
                return ResourceManager.GetString("IntercomMessageSomeDeviceNotReady", resourceCulture);
            }
        }
        
        public static string IntercomMessageUnknownDeviceError {
            get {
                return ResourceManager.GetString("IntercomMessageUnknownDeviceError", resourceCulture);
            }
        }
        
        public static string InternalDataPoint {
            get {
                return ResourceManager.GetString("InternalDataPoint", resourceCulture);
            }
        }
        
        public static string InvalidGeoDataInput {
            get {
                return ResourceManager.GetString("InvalidGeoDataInput", resourceCulture);
            }
        }
        
        public static string InvitationEmailFixedText {
            get {
                return ResourceManager.GetString("InvitationEmailFixedText", resourceCulture);
            }
        }
        
        public static string InvitationEmailSubject {
            get {
                return ResourceManager.GetString("InvitationEmailSubject", resourceCulture);
            }
        }
        
        public static string InvitationFrom {
            get {
                return ResourceManager.GetString("InvitationFrom", resourceCulture);
            }
        }
        
        public static string IoInputNameMustNotBeEmpty {
            get {
                return ResourceManager.GetString("IoInputNameMustNotBeEmpty", resourceCulture);
            }
        }
        
        public static string IOModule {
            get {
                return ResourceManager.GetString("IOModule", resourceCulture);
            }
        }
        
        public static string IOModuleWireless {
            get {
                return ResourceManager.GetString("IOModuleWireless", resourceCulture);
            }
        }
        
        public static string IpAddressRepresentationWhenOffline {
            get {
                return ResourceManager.GetString("IpAddressRepresentationWhenOffline", resourceCulture);
            }
        }
        
        public static string IpSetByDhcp {
            get {
                return ResourceManager.GetString("IpSetByDhcp", resourceCulture);
            }
        }
        
        public static string IpSetManually {
            get {
                return ResourceManager.GetString("IpSetManually", resourceCulture);
            }
        }
        
        public static string itIT {
            get {
                return ResourceManager.GetString("itIT", resourceCulture);
            }
        }
        
        public static string JsonImportComponentHierarchyProblemNote {
            get {
                return ResourceManager.GetString("JsonImportComponentHierarchyProblemNote", resourceCulture);
            }
        }
        
        public static string KeepLocalData {
            get {
                return ResourceManager.GetString("KeepLocalData", resourceCulture);
            }
        }
        
        public static string Keyfob {
            get {
                return ResourceManager.GetString("Keyfob", resourceCulture);
            }
        }
        
        public static string Keypad {
            get {
                return ResourceManager.GetString("Keypad", resourceCulture);
            }
        }
        
        public static string KeypadWireless {
            get {
                return ResourceManager.GetString("KeypadWireless", resourceCulture);
            }
        }
        
        public static string Kitchen {
            get {
                return ResourceManager.GetString("Kitchen", resourceCulture);
            }
        }
        
        public static string KnxDataPoint {
            get {
                return ResourceManager.GetString("KnxDataPoint", resourceCulture);
            }
        }
        
        public static string KnxDevicesTileName {
            get {
                return ResourceManager.GetString("KnxDevicesTileName", resourceCulture);
            }
        }
        
        public static string KnxIntegration {
            get {
                return ResourceManager.GetString("KnxIntegration", resourceCulture);
            }
        }
        
        public static string KnxSettings {
            get {
                return ResourceManager.GetString("KnxSettings", resourceCulture);
            }
        }
        
        public static string LastDownload {
            get {
                return ResourceManager.GetString("LastDownload", resourceCulture);
            }
        }
        
        public static string LastKnownIp {
            get {
                return ResourceManager.GetString("LastKnownIp", resourceCulture);
            }
        }
        
        public static string LastSuccessful {
            get {
                return ResourceManager.GetString("LastSuccessful", resourceCulture);
            }
        }
        
        public static string Later {
            get {
                return ResourceManager.GetString("Later", resourceCulture);
            }
        }
        
        public static string Liability {
            get {
                return ResourceManager.GetString("Liability", resourceCulture);
            }
        }
        
        public static string LicenseAddedMessage {
            get {
                return ResourceManager.GetString("LicenseAddedMessage", resourceCulture);
            }
        }
        
        public static string LicenseAuthorNameSelsatia {
            get {
                return ResourceManager.GetString("LicenseAuthorNameSelsatia", resourceCulture);
            }
        }
    }
}
