namespace Selsatia.Sollemex.Resources {
    public partial class Resources {
        
        public static string TemplateName4Timer {
            get {
                return ResourceManager.GetString("TemplateName4Timer", resourceCulture);
            }
        }
        
        public static string TerminalExtension {
            get {
                return ResourceManager.GetString("TerminalExtension", resourceCulture);
            }
        }
        
        public static string TerminalProjects {
            get {
                return ResourceManager.GetString("TerminalProjects", resourceCulture);
            }
        }
        
        public static string Terrace {
            get {
                return ResourceManager.GetString("Terrace", resourceCulture);
            }
        }

        public static string TileBuildingsTree {
            get {
                return ResourceManager.GetString("TileBuildingsTree", resourceCulture);
            }
        }
        
        public static string TimeAbbreviationLabelText {
            get {
                return ResourceManager.GetString("TimeAbbreviationLabelText", resourceCulture);
            }
        }
        
        public static string TimeFormatType12h {
            get {
                return ResourceManager.GetString("TimeFormatType12h", resourceCulture);
            }
        }
        
        public static string TimeFormatType24h {
            get {
                return ResourceManager.GetString("TimeFormatType24h", resourceCulture);
            }
        }
        
        public static string Timer {
            get {
                return ResourceManager.GetString("Timer", resourceCulture);
            }
        }
        
        public static string TimerRecurrenceTypeDay {
            get {
                return ResourceManager.GetString("TimerRecurrenceTypeDay", resourceCulture);
            }
        }
        
        public static string TimerRecurrenceTypeMonth {
            get {
                return ResourceManager.GetString("TimerRecurrenceTypeMonth", resourceCulture);
            }
        }
        
        public static string TimerRecurrenceTypeOnce {
            get {
                return ResourceManager.GetString("TimerRecurrenceTypeOnce", resourceCulture);
            }
        }
        
        public static string TimerRecurrenceTypePeriodic {
            get {
                return ResourceManager.GetString("TimerRecurrenceTypePeriodic", resourceCulture);
            }
        }
        
        public static string TimerRecurrenceTypeWeek {
            get {
                return ResourceManager.GetString("TimerRecurrenceTypeWeek", resourceCulture);
            }
        }
        
        public static string TimerRecurrenceTypeYear {
            get {
                return ResourceManager.GetString("TimerRecurrenceTypeYear", resourceCulture);
            }
        }
        
        public static string TimerSetting {
            get {
                return ResourceManager.GetString("TimerSetting", resourceCulture);
            }
        }
        
        public static string TimerTypeAllDay {
            get {
                return ResourceManager.GetString("TimerTypeAllDay", resourceCulture);
            }
        }
        
        public static string TimerTypeDawn {
            get {
                return ResourceManager.GetString("TimerTypeDawn", resourceCulture);
            }
        }
        
        public static string TimerTypeDawnTillDusk {
            get {
                return ResourceManager.GetString("TimerTypeDawnTillDusk", resourceCulture);
            }
        }
        
        public static string TimerTypeDusk {
            get {
                return ResourceManager.GetString("TimerTypeDusk", resourceCulture);
            }
        }
        
        public static string TimerTypeDuskTillDawn {
            get {
                return ResourceManager.GetString("TimerTypeDuskTillDawn", resourceCulture);
            }
        }
        
        public static string TimerTypePointInTime {
            get {
                return ResourceManager.GetString("TimerTypePointInTime", resourceCulture);
            }
        }
        
        public static string TimerTypeTimeRange {
            get {
                return ResourceManager.GetString("TimerTypeTimeRange", resourceCulture);
            }
        }
        
        public static string TimerValidationTimeAtEarliestAtLatestInconsistant {
            get {
                return ResourceManager.GetString("TimerValidationTimeAtEarliestAtLatestInconsistant", resourceCulture);
            }
        }
        
        public static string TimerValidationTimePeriodInconsistant {
            get {
                return ResourceManager.GetString("TimerValidationTimePeriodInconsistant", resourceCulture);
            }
        }
        
        public static string TimerValidityTypeBegin {
            get {
                return ResourceManager.GetString("TimerValidityTypeBegin", resourceCulture);
            }
        }
        
        public static string TimerValidityTypeBeginToEnd {
            get {
                return ResourceManager.GetString("TimerValidityTypeBeginToEnd", resourceCulture);
            }
        }
        
        public static string TimerValidityTypeEnd {
            get {
                return ResourceManager.GetString("TimerValidityTypeEnd", resourceCulture);
            }
        }
        
        public static string TimerValidityTypeOccurrences {
            get {
                return ResourceManager.GetString("TimerValidityTypeOccurrences", resourceCulture);
            }
        }
        
        public static string TimeSlotValidationHintText {
            get {
                return ResourceManager.GetString("TimeSlotValidationHintText", resourceCulture);
            }
        }
        
        public static string TimeSlotValidationPeriodInconsistant {
            get {
                return ResourceManager.GetString("TimeSlotValidationPeriodInconsistant", resourceCulture);
            }
        }
        
        public static string TimeSlotValidationTimeSlotOverlap {
            get {
                return ResourceManager.GetString("TimeSlotValidationTimeSlotOverlap", resourceCulture);
            }
        }
        
        public static string ToolName {
            get {
                return ResourceManager.GetString("ToolName", resourceCulture);
            }
        }
        
        public static string ToolNameWithSelsatia {
            get {
                return ResourceManager.GetString("ToolNameWithSelsatia", resourceCulture);
            }
        }
        
        public static string TooltipAddToCurrentSelection {
            get {
                return ResourceManager.GetString("TooltipAddToCurrentSelection", resourceCulture);
            }
        }
        
        public static string TooltipBuildingsAndUsersProjectScopeTab {
            get {
                return ResourceManager.GetString("TooltipBuildingsAndUsersProjectScopeTab", resourceCulture);
            }
        }
        
        public static string TooltipBuildingZoomMenu {
            get {
                return ResourceManager.GetString("TooltipBuildingZoomMenu", resourceCulture);
            }
        }
        
        public static string ToolTipCantAddToCurrentSelection {
            get {
                return ResourceManager.GetString("ToolTipCantAddToCurrentSelection", resourceCulture);
            }
        }
        
        public static string ToolTipCantAddToCurrentSelection1 {
            get {
                return ResourceManager.GetString("ToolTipCantAddToCurrentSelection1", resourceCulture);
            }
        }
        
        public static string TooltipChangeProjectTileColor {
            get {
                return ResourceManager.GetString("TooltipChangeProjectTileColor", resourceCulture);
            }
        }
        
        public static string TooltipEditProjectName {
            get {
                return ResourceManager.GetString("TooltipEditProjectName", resourceCulture);
            }
        }
        
        public static string TooltipListRedo {
            get {
                return ResourceManager.GetString("TooltipListRedo", resourceCulture);
            }
        }
        
        public static string TooltipListUndo {
            get {
                return ResourceManager.GetString("TooltipListUndo", resourceCulture);
            }
        }
        
        public static string TooltipOpenMenu {
            get {
                return ResourceManager.GetString("TooltipOpenMenu", resourceCulture);
            }
        }
        
        public static string TooltipRedoButtonFormat {
            get {
                return ResourceManager.GetString("TooltipRedoButtonFormat", resourceCulture);
            }
        }
        
        public static string TooltipUndoButtonFormat {
            get {
                return ResourceManager.GetString("TooltipUndoButtonFormat", resourceCulture);
            }
        }
        
        public static string Trade {
            get {
                return ResourceManager.GetString("Trade", resourceCulture);
            }
        }
        
        public static string TradeCollectionDefaultEntityName {
            get {
                return ResourceManager.GetString("TradeCollectionDefaultEntityName", resourceCulture);
            }
        }
        
        public static string TradeListView {
            get {
                return ResourceManager.GetString("TradeListView", resourceCulture);
            }
        }
        
        public static string TradeValidationNameIsEmpty {
            get {
                return ResourceManager.GetString("TradeValidationNameIsEmpty", resourceCulture);
            }
        }
        
        public static string TripleSizeString {
            get {
                return ResourceManager.GetString("TripleSizeString", resourceCulture);
            }
        }
        
        public static string TypedElement {
            get {
                return ResourceManager.GetString("TypedElement", resourceCulture);
            }
        }
        
        public static string UnableToAddDataPointHeader {
            get {
                return ResourceManager.GetString("UnableToAddDataPointHeader", resourceCulture);
            }
        }
        
        public static string UnableToContinueMonitoring {
            get {
                return ResourceManager.GetString("UnableToContinueMonitoring", resourceCulture);
            }
        }
        
        public static string UnableToSendDataPointValue {
            get {
                return ResourceManager.GetString("UnableToSendDataPointValue", resourceCulture);
            }
        }
        
        public static string UnableToStartMonitoring {
            get {
                return ResourceManager.GetString("UnableToStartMonitoring", resourceCulture);
            }
        }
        
        public static string UnknonwDeviceError {
            get {
                return ResourceManager.GetString("UnknonwDeviceError", resourceCulture);
            }
        }
        
        public static string UnknownErrorCode {
            get {
                return ResourceManager.GetString("UnknownErrorCode", resourceCulture);
            }
        }
        
        public static string UnknownSyriTroDevice {
            get {
                return ResourceManager.GetString("UnknownSyriTroDevice", resourceCulture);
            }
        }
        
        public static string UnknownServiceUri {
            get {
                return ResourceManager.GetString("UnknownServiceUri", resourceCulture);
            }
        }
        
        public static string UnknownStatus {
            get {
                return ResourceManager.GetString("UnknownStatus", resourceCulture);
            }
        }
        
        public static string UnlockDeviceString {
            get {
                return ResourceManager.GetString("UnlockDeviceString", resourceCulture);
            }
        }
        
        public static string UnpatchableConflict {
            get {
                return ResourceManager.GetString("UnpatchableConflict", resourceCulture);
            }
        }
        
        public static string UnreasonableGeoData {
            get {
                return ResourceManager.GetString("UnreasonableGeoData", resourceCulture);
            }
        }
        
        public static string UpdateIntervalValidationError {
            get {
                return ResourceManager.GetString("UpdateIntervalValidationError", resourceCulture);
            }
        }
        
        public static string UpdateModuleSettings {
            get {
                return ResourceManager.GetString("UpdateModuleSettings", resourceCulture);
            }
        }
        
        public static string UpdateModuleSettings1 {
            get {
                return ResourceManager.GetString("UpdateModuleSettings1", resourceCulture);
            }
        }
        
        public static string UpdatesAvailable {
            get {
                return ResourceManager.GetString("UpdatesAvailable", resourceCulture);
            }
        }
        
        public static string UpdateTimeZone {
            get {
                return ResourceManager.GetString("UpdateTimeZone", resourceCulture);
            }
        }
        
        public static string UpgradeAndOverwrite {
            get {
                return ResourceManager.GetString("UpgradeAndOverwrite", resourceCulture);
            }
        }
        
        public static string UpgradeAndStart {
            get {
                return ResourceManager.GetString("UpgradeAndStart", resourceCulture);
            }
        }
        
        public static string UpperFloor {
            get {
                return ResourceManager.GetString("UpperFloor", resourceCulture);
            }
        }
        
        public static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        public static string UserAndGroupNoParentItemSelected {
            get {
                return ResourceManager.GetString("UserAndGroupNoParentItemSelected", resourceCulture);
            }
        }
        
        public static string UserBuildInGroupHeaderName {
            get {
                return ResourceManager.GetString("UserBuildInGroupHeaderName", resourceCulture);
            }
        }
        
        public static string UserDefaultName {
            get {
                return ResourceManager.GetString("UserDefaultName", resourceCulture);
            }
        }
        
        public static string UserGroup {
            get {
                return ResourceManager.GetString("UserGroup", resourceCulture);
            }
        }
        
        public static string UserGroupHeaderName {
            get {
                return ResourceManager.GetString("UserGroupHeaderName", resourceCulture);
            }
        }
        
        public static string UserManagementAddUserContent {
            get {
                return ResourceManager.GetString("UserManagementAddUserContent", resourceCulture);
            }
        }
        
        public static string UserManagementAddUserOk {
            get {
                return ResourceManager.GetString("UserManagementAddUserOk", resourceCulture);
            }
        }
        
        public static string UserManagementAddUserTitle {
            get {
                return ResourceManager.GetString("UserManagementAddUserTitle", resourceCulture);
            }
        }
        
        public static string UserManagementDeleteUserCancel {
            get {
                return ResourceManager.GetString("UserManagementDeleteUserCancel", resourceCulture);
            }
        }
        
        public static string UserManagementDeleteUserContent {
            get {
                return ResourceManager.GetString("UserManagementDeleteUserContent", resourceCulture);
            }
        }
        
        public static string UserManagementDeleteUserContinue {
            get {
                return ResourceManager.GetString("UserManagementDeleteUserContinue", resourceCulture);
            }
        }
        
        public static string UserManagementDeleteUserTitle {
            get {
                return ResourceManager.GetString("UserManagementDeleteUserTitle", resourceCulture);
            }
        }
        
        public static string UserNameEmpty {
            get {
                return ResourceManager.GetString("UserNameEmpty", resourceCulture);
            }
        }
        
        public static string UserPasswordChangeText {
            get {
                return ResourceManager.GetString("UserPasswordChangeText", resourceCulture);
            }
        }
        
        public static string UserPasswordConfirmText {
            get {
                return ResourceManager.GetString("UserPasswordConfirmText", resourceCulture);
            }
        }
        
        public static string UserPasswordInitialSetText {
            get {
                return ResourceManager.GetString("UserPasswordInitialSetText", resourceCulture);
            }
        }
        
        public static string UserPinboxHintText {
            get {
                return ResourceManager.GetString("UserPinboxHintText", resourceCulture);
            }
        }
        
        public static string UserProjectCollectionProjectNotAvailableException {
            get {
                return ResourceManager.GetString("UserProjectCollectionProjectNotAvailableException", resourceCulture);
            }
        }
        
        public static string UserProjectCollectionServiceNotAvailableException {
            get {
                return ResourceManager.GetString("UserProjectCollectionServiceNotAvailableException", resourceCulture);
            }
        }
        
        public static string Users {
            get {
                return ResourceManager.GetString("Users", resourceCulture);
            }
        }
        
        public static string UserSettings {
            get {
                return ResourceManager.GetString("UserSettings", resourceCulture);
            }
        }
        
        public static string UsersRoleAsStandardRole {
            get {
                return ResourceManager.GetString("UsersRoleAsStandardRole", resourceCulture);
            }
        }
        
        public static string UserTileDescription {
            get {
                return ResourceManager.GetString("UserTileDescription", resourceCulture);
            }
        }
        
        public static string UserTileName {
            get {
                return ResourceManager.GetString("UserTileName", resourceCulture);
            }
        }
        
        public static string UserValidationLogicalNameAlreadyExist {
            get {
                return ResourceManager.GetString("UserValidationLogicalNameAlreadyExist", resourceCulture);
            }
        }
        
        public static string UserValidationLogicalNameIsInvalid {
            get {
                return ResourceManager.GetString("UserValidationLogicalNameIsInvalid", resourceCulture);
            }
        }
        
        public static string UserValidationNameAlreadyExists {
            get {
                return ResourceManager.GetString("UserValidationNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string UserValidationNameIsEmpty {
            get {
                return ResourceManager.GetString("UserValidationNameIsEmpty", resourceCulture);
            }
        }
        
        public static string UserValidationNameNotAllowed {
            get {
                return ResourceManager.GetString("UserValidationNameNotAllowed", resourceCulture);
            }
        }
        
        public static string UserValidatorSameLoginName {
            get {
                return ResourceManager.GetString("UserValidatorSameLoginName", resourceCulture);
            }
        }
        
        public static string UserValidatorSource {
            get {
                return ResourceManager.GetString("UserValidatorSource", resourceCulture);
            }
        }
        
        public static string ValidatedBoolToolTip {
            get {
                return ResourceManager.GetString("ValidatedBoolToolTip", resourceCulture);
            }
        }
        
        public static string ValidatedNumericValueHasWrongFormat {
            get {
                return ResourceManager.GetString("ValidatedNumericValueHasWrongFormat", resourceCulture);
            }
        }
        
        public static string ValidatedNumericValueIsTooGreat {
            get {
                return ResourceManager.GetString("ValidatedNumericValueIsTooGreat", resourceCulture);
            }
        }
        
        public static string ValidatedNumericValueIsTooLow {
            get {
                return ResourceManager.GetString("ValidatedNumericValueIsTooLow", resourceCulture);
            }
        }
        
        public static string ValidatedValueShouldNotBeNull {
            get {
                return ResourceManager.GetString("ValidatedValueShouldNotBeNull", resourceCulture);
            }
        }
        
        public static string ValidationErrorDetail {
            get {
                return ResourceManager.GetString("ValidationErrorDetail", resourceCulture);
            }
        }
        
        public static string ValidationErrorFormatExceptionNumeric {
            get {
                return ResourceManager.GetString("ValidationErrorFormatExceptionNumeric", resourceCulture);
            }
        }
        
        public static string ValidationFailedMaxLengthExceded {
            get {
                return ResourceManager.GetString("ValidationFailedMaxLengthExceded", resourceCulture);
            }
        }
        
        public static string ValidationFailedOutOfRange {
            get {
                return ResourceManager.GetString("ValidationFailedOutOfRange", resourceCulture);
            }
        }
        
        public static string ValidationInvalidValue {
            get {
                return ResourceManager.GetString("ValidationInvalidValue", resourceCulture);
            }
        }
        
        public static string ValidationLogicalNameIsInvalid {
            get {
                return ResourceManager.GetString("ValidationLogicalNameIsInvalid", resourceCulture);
            }
        }
        
        public static string ValidationNameIsEmpty {
            get {
                return ResourceManager.GetString("ValidationNameIsEmpty", resourceCulture);
            }
        }
        
        public static string ValidationNoValidIpAddress {
            get {
                return ResourceManager.GetString("ValidationNoValidIpAddress", resourceCulture);
            }
        }
        
        public static string ValidationSceneSetNoConfiguration {
            get {
                return ResourceManager.GetString("ValidationSceneSetNoConfiguration", resourceCulture);
            }
        }
        
        public static string ValidationSceneSetNoInputDataPoints {
            get {
                return ResourceManager.GetString("ValidationSceneSetNoInputDataPoints", resourceCulture);
            }
        }
        
        public static string ValidationSceneSetNoSceneSetDataPoints {
            get {
                return ResourceManager.GetString("ValidationSceneSetNoSceneSetDataPoints", resourceCulture);
            }
        }
        
        public static string ValidationSceneSetNoSceneSetDataPointsWithValue {
            get {
                return ResourceManager.GetString("ValidationSceneSetNoSceneSetDataPointsWithValue", resourceCulture);
            }
        }
        
        public static string ValidationSwitchTimeNoConfiguration {
            get {
                return ResourceManager.GetString("ValidationSwitchTimeNoConfiguration", resourceCulture);
            }
        }
        
        public static string ValidationSwitchTimeNoInputDatapoints {
            get {
                return ResourceManager.GetString("ValidationSwitchTimeNoInputDatapoints", resourceCulture);
            }
        }
        
        public static string ValidationSwitchTimeNoOutputDataPoints {
            get {
                return ResourceManager.GetString("ValidationSwitchTimeNoOutputDataPoints", resourceCulture);
            }
        }
        
        public static string ValidationSwitchTimeSetNoConfiguration {
            get {
                return ResourceManager.GetString("ValidationSwitchTimeSetNoConfiguration", resourceCulture);
            }
        }
        
        public static string ValidationSwitchTimeSetNoInputDatapoints {
            get {
                return ResourceManager.GetString("ValidationSwitchTimeSetNoInputDatapoints", resourceCulture);
            }
        }
        
        public static string ValidationSwitchTimeSetNoSceneSetDataPoints {
            get {
                return ResourceManager.GetString("ValidationSwitchTimeSetNoSceneSetDataPoints", resourceCulture);
            }
        }
        
        public static string ValidationSwitchTimeSetNoSceneSetDataPointsWithValue {
            get {
                return ResourceManager.GetString("ValidationSwitchTimeSetNoSceneSetDataPointsWithValue", resourceCulture);
            }
        }
        
        public static string ValidationTimerNoConfiguration {
            get {
                return ResourceManager.GetString("ValidationTimerNoConfiguration", resourceCulture);
            }
        }
        
        public static string ValidationTimerNoOutpuDataPoints {
            get {
                return ResourceManager.GetString("ValidationTimerNoOutpuDataPoints", resourceCulture);
            }
        }
        
        public static string ValueInvalid {
            get {
                return ResourceManager.GetString("ValueInvalid", resourceCulture);
            }
        }
        
        public static string ValueRangeMinimumMaximum {
            get {
                return ResourceManager.GetString("ValueRangeMinimumMaximum", resourceCulture);
            }
        }
        
        public static string VersionString {
            get {
                return ResourceManager.GetString("VersionString", resourceCulture);
            }
        }
        
        public static string VersionString1 {
            get {
                return ResourceManager.GetString("VersionString1", resourceCulture);
            }
        }
        
        public static string VersionString2 {
            get {
                return ResourceManager.GetString("VersionString2", resourceCulture);
            }
        }
        
        public static string VisitSelsatiaWebSite {
            get {
                return ResourceManager.GetString("VisitSelsatiaWebSite", resourceCulture);
            }
        }
        
        public static string VisitorsToilet {
            get {
                return ResourceManager.GetString("VisitorsToilet", resourceCulture);
            }
        }
        
        public static string Visualization {
            get {
                return ResourceManager.GetString("Visualization", resourceCulture);
            }
        }
        
        public static string VisualizationPasswordHintText {
            get {
                return ResourceManager.GetString("VisualizationPasswordHintText", resourceCulture);
            }
        }
        
        public static string VisualizationPasswordLabel {
            get {
                return ResourceManager.GetString("VisualizationPasswordLabel", resourceCulture);
            }
        }
        
        public static string VisuEditorSettings {
            get {
                return ResourceManager.GetString("VisuEditorSettings", resourceCulture);
            }
        }
        
        public static string VisuFuncBlind {
            get {
                return ResourceManager.GetString("VisuFuncBlind", resourceCulture);
            }
        }
        
        public static string VisuFuncBlindDataPointViewHeader0 {
            get {
                return ResourceManager.GetString("VisuFuncBlindDataPointViewHeader0", resourceCulture);
            }
        }
        
        public static string VisuFuncBlindDataPointViewHeader1 {
            get {
                return ResourceManager.GetString("VisuFuncBlindDataPointViewHeader1", resourceCulture);
            }
        }
        
        public static string VisuFuncBlindDataPointViewHeader2 {
            get {
                return ResourceManager.GetString("VisuFuncBlindDataPointViewHeader2", resourceCulture);
            }
        }
        
        public static string VisuFuncBlindDataPointViewHeader3 {
            get {
                return ResourceManager.GetString("VisuFuncBlindDataPointViewHeader3", resourceCulture);
            }
        }
        
        public static string VisuFuncBlindDataPointViewHeader4 {
            get {
                return ResourceManager.GetString("VisuFuncBlindDataPointViewHeader4", resourceCulture);
            }
        }
        
        public static string VisuFuncBlindDataPointViewHeader5 {
            get {
                return ResourceManager.GetString("VisuFuncBlindDataPointViewHeader5", resourceCulture);
            }
        }
        
        public static string VisuMasterUpdateFailedOnlyOneVisuForAll {
            get {
                return ResourceManager.GetString("VisuMasterUpdateFailedOnlyOneVisuForAll", resourceCulture);
            }
        }
        
        public static string VisuMasterUpdateFailedThereHasToBeOneVisuMaster {
            get {
                return ResourceManager.GetString("VisuMasterUpdateFailedThereHasToBeOneVisuMaster", resourceCulture);
            }
        }
        
        public static string VisuMasterUpdateFailedThereIsOneVisuForAll {
            get {
                return ResourceManager.GetString("VisuMasterUpdateFailedThereIsOneVisuForAll", resourceCulture);
            }
        }
        
        public static string VisuMasterUpdateSuccess {
            get {
                return ResourceManager.GetString("VisuMasterUpdateSuccess", resourceCulture);
            }
        }
        
        public static string VisuParameterHintProviderProfileInnerTemperature {
            get {
                return ResourceManager.GetString("VisuParameterHintProviderProfileInnerTemperature", resourceCulture);
            }
        }
        
        public static string VisuParameterHintProviderProfileOuterTemperature {
            get {
                return ResourceManager.GetString("VisuParameterHintProviderProfileOuterTemperature", resourceCulture);
            }
        }
        
        public static string VpnInstallerEqualsVpnUserError {
            get {
                return ResourceManager.GetString("VpnInstallerEqualsVpnUserError", resourceCulture);
            }
        }
        
        public static string VpnInstallerPortValidationError {
            get {
                return ResourceManager.GetString("VpnInstallerPortValidationError", resourceCulture);
            }
        }
        
        public static string VpnInstallerPortValidator {
            get {
                return ResourceManager.GetString("VpnInstallerPortValidator", resourceCulture);
            }
        }
        
        public static string VpnServerNameEmpty {
            get {
                return ResourceManager.GetString("VpnServerNameEmpty", resourceCulture);
            }
        }
        
        public static string VpnTypesOpenDynamisDns {
            get {
                return ResourceManager.GetString("VpnTypesOpenDynamisDns", resourceCulture);
            }
        }
        
        public static string VpnTypesOpenVpnwithSelsatiaPortal {
            get {
                return ResourceManager.GetString("VpnTypesOpenVpnwithSelsatiaPortal", resourceCulture);
            }
        }
        
        public static string VpnTypesOpenVpnwithoutSelsatiaPortal {
            get {
                return ResourceManager.GetString("VpnTypesOpenVpnwithoutSelsatiaPortal", resourceCulture);
            }
        }
        
        public static string VpnTypesRemoteAccessDisabled {
            get {
                return ResourceManager.GetString("VpnTypesRemoteAccessDisabled", resourceCulture);
            }
        }
        
        public static string VpnTypesSecureDeviceAccess {
            get {
                return ResourceManager.GetString("VpnTypesSecureDeviceAccess", resourceCulture);
            }
        }
        
        public static string VpnUserEqualsVpnInstallerError {
            get {
                return ResourceManager.GetString("VpnUserEqualsVpnInstallerError", resourceCulture);
            }
        }
        
        public static string VpnUserPortEqualsInstallerPortValidator {
            get {
                return ResourceManager.GetString("VpnUserPortEqualsInstallerPortValidator", resourceCulture);
            }
        }
        
        public static string VpnUserPortValidationError {
            get {
                return ResourceManager.GetString("VpnUserPortValidationError", resourceCulture);
            }
        }
        
        public static string VpnUserPortValidator {
            get {
                return ResourceManager.GetString("VpnUserPortValidator", resourceCulture);
            }
        }
        
        public static string WeekDayAbbreviationFriday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationFriday", resourceCulture);
            }
        }
        
        public static string WeekDayAbbreviationMonday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationMonday", resourceCulture);
            }
        }
        
        public static string WeekDayAbbreviationSaturday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationSaturday", resourceCulture);
            }
        }
        
        public static string WeekDayAbbreviationSunday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationSunday", resourceCulture);
            }
        }
        
        public static string WeekDayAbbreviationThursday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationThursday", resourceCulture);
            }
        }
        
        public static string WeekDayAbbreviationTuesday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationTuesday", resourceCulture);
            }
        }
        
        public static string WeekDayAbbreviationWednesday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationWednesday", resourceCulture);
            }
        }
        
        public static string WeekDayFriday {
            get {
                return ResourceManager.GetString("WeekDayFriday", resourceCulture);
            }
        }
        
        public static string WeekDayMonday {
            get {
                return ResourceManager.GetString("WeekDayMonday", resourceCulture);
            }
        }
        
        public static string WeekDaySaturday {
            get {
                return ResourceManager.GetString("WeekDaySaturday", resourceCulture);
            }
        }
        
        public static string WeekDaySunday {
            get {
                return ResourceManager.GetString("WeekDaySunday", resourceCulture);
            }
        }
        
        public static string WeekDayThursday {
            get {
                return ResourceManager.GetString("WeekDayThursday", resourceCulture);
            }
        }
        
        public static string WeekDayTuesday {
            get {
                return ResourceManager.GetString("WeekDayTuesday", resourceCulture);
            }
        }
        
        public static string WeekDayWednesday {
            get {
                return ResourceManager.GetString("WeekDayWednesday", resourceCulture);
            }
        }
        
        public static string WorkbenchFirmwareUpdateTileText {
            get {
                return ResourceManager.GetString("WorkbenchFirmwareUpdateTileText", resourceCulture);
            }
        }
        
        public static string WorkbenchNewProjectTileText {
            get {
                return ResourceManager.GetString("WorkbenchNewProjectTileText", resourceCulture);
            }
        }
        
        public static string Workroom {
            get {
                return ResourceManager.GetString("Workroom", resourceCulture);
            }
        }
        
        public static string WrongDevicePackageVersion {
            get {
                return ResourceManager.GetString("WrongDevicePackageVersion", resourceCulture);
            }
        }
        
        public static string WrongFunctionDevicePackageVersion {
            get {
                return ResourceManager.GetString("WrongFunctionDevicePackageVersion", resourceCulture);
            }
        }
        
        public static string ZoneCollectionDefaultEntityName {
            get {
                return ResourceManager.GetString("ZoneCollectionDefaultEntityName", resourceCulture);
            }
        }
        
        public static string ZoneSelectionDialog_Content {
            get {
                return ResourceManager.GetString("ZoneSelectionDialog_Content", resourceCulture);
            }
        }
        
        public static string ZoneSelectionDialog_JustSelectedDevice {
            get {
                return ResourceManager.GetString("ZoneSelectionDialog_JustSelectedDevice", resourceCulture);
            }
        }
        
        public static string ZoneSelectionDialog_RecursiveDevices {
            get {
                return ResourceManager.GetString("ZoneSelectionDialog_RecursiveDevices", resourceCulture);
            }
        }
        
        public static string ZoneSelectionDialog_Title {
            get {
                return ResourceManager.GetString("ZoneSelectionDialog_Title", resourceCulture);
            }
        }
        
        public static string ZoneValidationNameAlreadyExists {
            get {
                return ResourceManager.GetString("ZoneValidationNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string ZoneValidationNameIsEmpty {
            get {
                return ResourceManager.GetString("ZoneValidationNameIsEmpty", resourceCulture);
            }
        }
    }
}
