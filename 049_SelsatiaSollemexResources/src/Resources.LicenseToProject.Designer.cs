namespace Selsatia.Sollemex.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string LicenseFilterText {
            get {
                return ResourceManager.GetString("LicenseFilterText", resourceCulture);
            }
        }
        
        public static string LicenseManagerDeviceGrouping {
            get {
                return ResourceManager.GetString("LicenseManagerDeviceGrouping", resourceCulture);
            }
        }
        
        public static string LicenseManagerDeviceGroupingNoDeviceWithMac {
            get {
                return ResourceManager.GetString("LicenseManagerDeviceGroupingNoDeviceWithMac", resourceCulture);
            }
        }
        
        public static string LicenseManagerPairedDeviceGrouping {
            get {
                return ResourceManager.GetString("LicenseManagerPairedDeviceGrouping", resourceCulture);
            }
        }
        
        public static string LicenseOverviewErrorDeviceBuisy {
            get {
                return ResourceManager.GetString("LicenseOverviewErrorDeviceBuisy", resourceCulture);
            }
        }
        
        public static string LicenseOverviewErrorDeviceOffline {
            get {
                return ResourceManager.GetString("LicenseOverviewErrorDeviceOffline", resourceCulture);
            }
        }
        
        public static string LicenseOverviewErrorDeviceUnpaired {
            get {
                return ResourceManager.GetString("LicenseOverviewErrorDeviceUnpaired", resourceCulture);
            }
        }
        
        public static string LicenseOverviewErrorUnknown {
            get {
                return ResourceManager.GetString("LicenseOverviewErrorUnknown", resourceCulture);
            }
        }
        
        public static string LicenseOverviewWarningLicenseAllreadyExist {
            get {
                return ResourceManager.GetString("LicenseOverviewWarningLicenseAllreadyExist", resourceCulture);
            }
        }
        
        public static string LicensePackageTileNameL {
            get {
                return ResourceManager.GetString("LicensePackageTileNameL", resourceCulture);
            }
        }
        
        public static string LicensePackageTileNameM {
            get {
                return ResourceManager.GetString("LicensePackageTileNameM", resourceCulture);
            }
        }
        
        public static string LicensesAddedMessage {
            get {
                return ResourceManager.GetString("LicensesAddedMessage", resourceCulture);
            }
        }
        
        public static string LicensesDeviceFeatureNameForMissing {
            get {
                return ResourceManager.GetString("LicensesDeviceFeatureNameForMissing", resourceCulture);
            }
        }
        
        public static string LicensesFailedToAdd {
            get {
                return ResourceManager.GetString("LicensesFailedToAdd", resourceCulture);
            }
        }
        
        public static string LicensesForFunctionsOrDataPointsMissingInfo {
            get {
                return ResourceManager.GetString("LicensesForFunctionsOrDataPointsMissingInfo", resourceCulture);
            }
        }
        
        public static string LicensesManagerRequestFromDeviceToolTip {
            get {
                return ResourceManager.GetString("LicensesManagerRequestFromDeviceToolTip", resourceCulture);
            }
        }
        
        public static string LicensesManagerRequestFromUnpairedDeviceToolTip {
            get {
                return ResourceManager.GetString("LicensesManagerRequestFromUnpairedDeviceToolTip", resourceCulture);
            }
        }
        
        public static string LicensesManagerRequestFromUnsupportedDeviceToolTip {
            get {
                return ResourceManager.GetString("LicensesManagerRequestFromUnsupportedDeviceToolTip", resourceCulture);
            }
        }
        
        public static string LicenseStatusExpired {
            get {
                return ResourceManager.GetString("LicenseStatusExpired", resourceCulture);
            }
        }
        
        public static string LicenseStatusInactive {
            get {
                return ResourceManager.GetString("LicenseStatusInactive", resourceCulture);
            }
        }
        
        public static string LicenseStatusSoonExpired {
            get {
                return ResourceManager.GetString("LicenseStatusSoonExpired", resourceCulture);
            }
        }
        
        public static string LicenseStatusUnused {
            get {
                return ResourceManager.GetString("LicenseStatusUnused", resourceCulture);
            }
        }
        
        public static string LicenseStatusUsageInvalid {
            get {
                return ResourceManager.GetString("LicenseStatusUsageInvalid", resourceCulture);
            }
        }
        
        public static string LicenseStatusUsageValid {
            get {
                return ResourceManager.GetString("LicenseStatusUsageValid", resourceCulture);
            }
        }
        
        public static string LicenseTileName {
            get {
                return ResourceManager.GetString("LicenseTileName", resourceCulture);
            }
        }
        
        public static string LicenseValidationCreationDateMissing {
            get {
                return ResourceManager.GetString("LicenseValidationCreationDateMissing", resourceCulture);
            }
        }
        
        public static string LicenseValidationDomainMissing {
            get {
                return ResourceManager.GetString("LicenseValidationDomainMissing", resourceCulture);
            }
        }
        
        public static string LicenseValidationFailed {
            get {
                return ResourceManager.GetString("LicenseValidationFailed", resourceCulture);
            }
        }
        
        public static string LicenseValidationFeatureMissing {
            get {
                return ResourceManager.GetString("LicenseValidationFeatureMissing", resourceCulture);
            }
        }
        
        public static string LicenseValidationFileNotValid {
            get {
                return ResourceManager.GetString("LicenseValidationFileNotValid", resourceCulture);
            }
        }
        
        public static string LicenseValidationMacAddressMissing {
            get {
                return ResourceManager.GetString("LicenseValidationMacAddressMissing", resourceCulture);
            }
        }
        
        public static string LicenseValidationUuidMissing {
            get {
                return ResourceManager.GetString("LicenseValidationUuidMissing", resourceCulture);
            }
        }
        
        public static string LicenseValidationVendorMissing {
            get {
                return ResourceManager.GetString("LicenseValidationVendorMissing", resourceCulture);
            }
        }
        
        public static string LicenseValidityUnlimited {
            get {
                return ResourceManager.GetString("LicenseValidityUnlimited", resourceCulture);
            }
        }
        
        public static string LicensingDeviceFeatureFunctionsAndDataPointLicenseInfo {
            get {
                return ResourceManager.GetString("LicensingDeviceFeatureFunctionsAndDataPointLicenseInfo", resourceCulture);
            }
        }
        
        public static string Light {
            get {
                return ResourceManager.GetString("Light", resourceCulture);
            }
        }
        
        public static string Lighting {
            get {
                return ResourceManager.GetString("Lighting", resourceCulture);
            }
        }
        
        public static string Links {
            get {
                return ResourceManager.GetString("Links", resourceCulture);
            }
        }
        
        public static string LivingRoom {
            get {
                return ResourceManager.GetString("LivingRoom", resourceCulture);
            }
        }
        
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        public static string LocalizedGeraetePortalHyperLink {
            get {
                return ResourceManager.GetString("LocalizedGeraetePortalHyperLink", resourceCulture);
            }
        }
        
        public static string LocalizedSelsatiaAppShopHyperlink125 {
            get {
                return ResourceManager.GetString("LocalizedSelsatiaAppShopHyperlink125", resourceCulture);
            }
        }
        
        public static string LocalizedSelsatiaAppShopHyperlink250 {
            get {
                return ResourceManager.GetString("LocalizedSelsatiaAppShopHyperlink250", resourceCulture);
            }
        }
        
        public static string Location {
            get {
                return ResourceManager.GetString("Location", resourceCulture);
            }
        }
        
        public static string LocationCollectionDefaultEntityName {
            get {
                return ResourceManager.GetString("LocationCollectionDefaultEntityName", resourceCulture);
            }
        }
        
        public static string LockDevice {
            get {
                return ResourceManager.GetString("LockDevice", resourceCulture);
            }
        }
        
        public static string Logic {
            get {
                return ResourceManager.GetString("Logic", resourceCulture);
            }
        }
        
        public static string LogicalName {
            get {
                return ResourceManager.GetString("LogicalName", resourceCulture);
            }
        }
        
        public static string LogicalNameRuleNameMustNotBeEmpty {
            get {
                return ResourceManager.GetString("LogicalNameRuleNameMustNotBeEmpty", resourceCulture);
            }
        }
        
        public static string LogicalNameValidationSource {
            get {
                return ResourceManager.GetString("LogicalNameValidationSource", resourceCulture);
            }
        }
        
        public static string LogicConnection {
            get {
                return ResourceManager.GetString("LogicConnection", resourceCulture);
            }
        }
        
        public static string LogicContainerView {
            get {
                return ResourceManager.GetString("LogicContainerView", resourceCulture);
            }
        }
        
        public static string LogicEditorSettings {
            get {
                return ResourceManager.GetString("LogicEditorSettings", resourceCulture);
            }
        }
        
        public static string LogicNode {
            get {
                return ResourceManager.GetString("LogicNode", resourceCulture);
            }
        }
        
        public static string LogicPage {
            get {
                return ResourceManager.GetString("LogicPage", resourceCulture);
            }
        }
        
        public static string MainSecurityArea {
            get {
                return ResourceManager.GetString("MainSecurityArea", resourceCulture);
            }
        }
        
        public static string MalformattedHardwareId {
            get {
                return ResourceManager.GetString("MalformattedHardwareId", resourceCulture);
            }
        }
        
        public static string MandatoryValue {
            get {
                return ResourceManager.GetString("MandatoryValue", resourceCulture);
            }
        }
        
        public static string MasterData {
            get {
                return ResourceManager.GetString("MasterData", resourceCulture);
            }
        }
        
        public static string MaxAmountOfCharacters {
            get {
                return ResourceManager.GetString("MaxAmountOfCharacters", resourceCulture);
            }
        }
        
        public static string MaxDepthExceeded {
            get {
                return ResourceManager.GetString("MaxDepthExceeded", resourceCulture);
            }
        }
        
        public static string MaximumAmountOfDataPointsExceededHint {
            get {
                return ResourceManager.GetString("MaximumAmountOfDataPointsExceededHint", resourceCulture);
            }
        }
        
        public static string MaximumAmountOfUsersExceeded {
            get {
                return ResourceManager.GetString("MaximumAmountOfUsersExceeded", resourceCulture);
            }
        }
        
        public static string MaximumCountOfAlarmDevicesReached {
            get {
                return ResourceManager.GetString("MaximumCountOfAlarmDevicesReached", resourceCulture);
            }
        }
        
        public static string MaximumCountOfAllDevicesReached {
            get {
                return ResourceManager.GetString("MaximumCountOfAllDevicesReached", resourceCulture);
            }
        }
        
        public static string MaximumCountOfDcsDevicesReached {
            get {
                return ResourceManager.GetString("MaximumCountOfDcsDevicesReached", resourceCulture);
            }
        }
        
        public static string MaximumCountOfDefaultDevicesReached {
            get {
                return ResourceManager.GetString("MaximumCountOfDefaultDevicesReached", resourceCulture);
            }
        }
        
        public static string MaximumCountOfG1DevicesReached {
            get {
                return ResourceManager.GetString("MaximumCountOfG1DevicesReached", resourceCulture);
            }
        }
        
        public static string MaximumCountOfS1DevicesReached {
            get {
                return ResourceManager.GetString("MaximumCountOfS1DevicesReached", resourceCulture);
            }
        }
        
        public static string MaximumCountOfVisuDevicesReached {
            get {
                return ResourceManager.GetString("MaximumCountOfVisuDevicesReached", resourceCulture);
            }
        }
        
        public static string MaximumCountOfVisuDevicesReached2 {
            get {
                return ResourceManager.GetString("MaximumCountOfVisuDevicesReached2", resourceCulture);
            }
        }
        
        public static string MaximumFunctionsOfThisTypeReached {
            get {
                return ResourceManager.GetString("MaximumFunctionsOfThisTypeReached", resourceCulture);
            }
        }
        
        public static string MaximumFunctionsPerDeviceReached {
            get {
                return ResourceManager.GetString("MaximumFunctionsPerDeviceReached", resourceCulture);
            }
        }
        
        public static string MaximumReachedForUnknownDeviceType {
            get {
                return ResourceManager.GetString("MaximumReachedForUnknownDeviceType", resourceCulture);
            }
        }
        
        public static string MenuOpenString {
            get {
                return ResourceManager.GetString("MenuOpenString", resourceCulture);
            }
        }
        
        public static string MigrateDataFromDevice {
            get {
                return ResourceManager.GetString("MigrateDataFromDevice", resourceCulture);
            }
        }
        
        public static string Monitor {
            get {
                return ResourceManager.GetString("Monitor", resourceCulture);
            }
        }
        
        public static string MonthApril {
            get {
                return ResourceManager.GetString("MonthApril", resourceCulture);
            }
        }
        
        public static string MonthAugust {
            get {
                return ResourceManager.GetString("MonthAugust", resourceCulture);
            }
        }
        
        public static string MonthDezember {
            get {
                return ResourceManager.GetString("MonthDezember", resourceCulture);
            }
        }
        
        public static string MonthFebruary {
            get {
                return ResourceManager.GetString("MonthFebruary", resourceCulture);
            }
        }
        
        public static string MonthJanuary {
            get {
                return ResourceManager.GetString("MonthJanuary", resourceCulture);
            }
        }
        
        public static string MonthJuly {
            get {
                return ResourceManager.GetString("MonthJuly", resourceCulture);
            }
        }
        
        public static string MonthJune {
            get {
                return ResourceManager.GetString("MonthJune", resourceCulture);
            }
        }
        
        public static string MonthMarch {
            get {
                return ResourceManager.GetString("MonthMarch", resourceCulture);
            }
        }
        
        public static string MonthMay {
            get {
                return ResourceManager.GetString("MonthMay", resourceCulture);
            }
        }
        
        public static string MonthNovember {
            get {
                return ResourceManager.GetString("MonthNovember", resourceCulture);
            }
        }
        
        public static string MonthOctober {
            get {
                return ResourceManager.GetString("MonthOctober", resourceCulture);
            }
        }
        
        public static string MonthSeptember {
            get {
                return ResourceManager.GetString("MonthSeptember", resourceCulture);
            }
        }
        
        public static string MotionDetector {
            get {
                return ResourceManager.GetString("MotionDetector", resourceCulture);
            }
        }
        
        public static string MotionDetectorCam {
            get {
                return ResourceManager.GetString("MotionDetectorCam", resourceCulture);
            }
        }
        
        public static string MotionDetectorCamWireless {
            get {
                return ResourceManager.GetString("MotionDetectorCamWireless", resourceCulture);
            }
        }
        
        public static string MotionDetectorWireless {
            get {
                return ResourceManager.GetString("MotionDetectorWireless", resourceCulture);
            }
        }
        
        public static string Mr {
            get {
                return ResourceManager.GetString("Mr", resourceCulture);
            }
        }
        
        public static string Ms {
            get {
                return ResourceManager.GetString("Ms", resourceCulture);
            }
        }
        
        public static string Multimedia {
            get {
                return ResourceManager.GetString("Multimedia", resourceCulture);
            }
        }
        
        public static string MustBePlacedIn {
            get {
                return ResourceManager.GetString("MustBePlacedIn", resourceCulture);
            }
        }
        
        public static string NameEmpty {
            get {
                return ResourceManager.GetString("NameEmpty", resourceCulture);
            }
        }
        
        public static string NameIsInvalid {
            get {
                return ResourceManager.GetString("NameIsInvalid", resourceCulture);
            }
        }
        
        public static string NameIsNotValid {
            get {
                return ResourceManager.GetString("NameIsNotValid", resourceCulture);
            }
        }
        
        public static string NaviCreateProject {
            get {
                return ResourceManager.GetString("NaviCreateProject", resourceCulture);
            }
        }
        
        public static string NavigationFailed {
            get {
                return ResourceManager.GetString("NavigationFailed", resourceCulture);
            }
        }
        
        public static string NavigationFailedHint {
            get {
                return ResourceManager.GetString("NavigationFailedHint", resourceCulture);
            }
        }
        
        public static string NeutralElement {
            get {
                return ResourceManager.GetString("NeutralElement", resourceCulture);
            }
        }
        
        public static string NewInternalDataPoint {
            get {
                return ResourceManager.GetString("NewInternalDataPoint", resourceCulture);
            }
        }
        
        public static string nlNL {
            get {
                return ResourceManager.GetString("nlNL", resourceCulture);
            }
        }
        
        public static string nnNO {
            get {
                return ResourceManager.GetString("nnNO", resourceCulture);
            }
        }
        
        public static string NoAlarmDeviceOnlineDialogTitle {
            get {
                return ResourceManager.GetString("NoAlarmDeviceOnlineDialogTitle", resourceCulture);
            }
        }
        
        public static string NoDeviceAssignedDialogNoAlarmDeviceTitle {
            get {
                return ResourceManager.GetString("NoDeviceAssignedDialogNoAlarmDeviceTitle", resourceCulture);
            }
        }
        
        public static string NoDeviceByCredentialsFoundContent {
            get {
                return ResourceManager.GetString("NoDeviceByCredentialsFoundContent", resourceCulture);
            }
        }
        
        public static string NoDeviceByCredentialsFoundTitle {
            get {
                return ResourceManager.GetString("NoDeviceByCredentialsFoundTitle", resourceCulture);
            }
        }
        
        public static string NoDevicesAddedDialogNoAlarmDeviceTitle {
            get {
                return ResourceManager.GetString("NoDevicesAddedDialogNoAlarmDeviceTitle", resourceCulture);
            }
        }
        
        public static string NoDevicesAssignedDialogDefaultMessage {
            get {
                return ResourceManager.GetString("NoDevicesAssignedDialogDefaultMessage", resourceCulture);
            }
        }
        
        public static string NoDevicesAssignedDialogDefaultTitle {
            get {
                return ResourceManager.GetString("NoDevicesAssignedDialogDefaultTitle", resourceCulture);
            }
        }
        
        public static string NoDevicesAssignedDialogNoAlarmDeviceMessage {
            get {
                return ResourceManager.GetString("NoDevicesAssignedDialogNoAlarmDeviceMessage", resourceCulture);
            }
        }
        
        public static string NoDevicesAssignedDialogNoAlarmDevicePairedMessage {
            get {
                return ResourceManager.GetString("NoDevicesAssignedDialogNoAlarmDevicePairedMessage", resourceCulture);
            }
        }
        
        public static string NoEligibleDeviceFoundContent {
            get {
                return ResourceManager.GetString("NoEligibleDeviceFoundContent", resourceCulture);
            }
        }
        
        public static string NoEligibleDeviceFoundTitle {
            get {
                return ResourceManager.GetString("NoEligibleDeviceFoundTitle", resourceCulture);
            }
        }
        
        public static string NoEligibleDeviceHardwareRevisionFoundContent {
            get {
                return ResourceManager.GetString("NoEligibleDeviceHardwareRevisionFoundContent", resourceCulture);
            }
        }
        
        public static string NoEligibleDeviceWithHardwareRevisionFoundTitle {
            get {
                return ResourceManager.GetString("NoEligibleDeviceWithHardwareRevisionFoundTitle", resourceCulture);
            }
        }
        
        public static string NoSyriTroDevice {
            get {
                return ResourceManager.GetString("NoSyriTroDevice", resourceCulture);
            }
        }
        
        public static string NoSyriTroDeviceInProject {
            get {
                return ResourceManager.GetString("NoSyriTroDeviceInProject", resourceCulture);
            }
        }
        
        public static string NoInformation {
            get {
                return ResourceManager.GetString("NoInformation", resourceCulture);
            }
        }
        
        public static string NoLicensesAddedMessage {
            get {
                return ResourceManager.GetString("NoLicensesAddedMessage", resourceCulture);
            }
        }
        
        public static string NoNewLicensesAddedMessage {
            get {
                return ResourceManager.GetString("NoNewLicensesAddedMessage", resourceCulture);
            }
        }
        
        public static string NoPairedSyriTroDeviceInProject {
            get {
                return ResourceManager.GetString("NoPairedSyriTroDeviceInProject", resourceCulture);
            }
        }
        
        public static string NoParameterDatapointviewItemSelected {
            get {
                return ResourceManager.GetString("NoParameterDatapointviewItemSelected", resourceCulture);
            }
        }
        
        public static string Notice {
            get {
                return ResourceManager.GetString("Notice", resourceCulture);
            }
        }
        
        public static string NotMergableBackupDetected {
            get {
                return ResourceManager.GetString("NotMergableBackupDetected", resourceCulture);
            }
        }
        
        public static string NotMergeableBackupDetectedContent {
            get {
                return ResourceManager.GetString("NotMergeableBackupDetectedContent", resourceCulture);
            }
        }
        
        public static string NoTrade {
            get {
                return ResourceManager.GetString("NoTrade", resourceCulture);
            }
        }
        
        public static string NotUnique {
            get {
                return ResourceManager.GetString("NotUnique", resourceCulture);
            }
        }
        
        public static string NotYetCommissioned {
            get {
                return ResourceManager.GetString("NotYetCommissioned", resourceCulture);
            }
        }
        
        public static string NtpNotificationMessage {
            get {
                return ResourceManager.GetString("NtpNotificationMessage", resourceCulture);
            }
        }
        
        public static string NtpServerAddressValidationError {
            get {
                return ResourceManager.GetString("NtpServerAddressValidationError", resourceCulture);
            }
        }
        
        public static string Nursery {
            get {
                return ResourceManager.GetString("Nursery", resourceCulture);
            }
        }
        
        public static string Office {
            get {
                return ResourceManager.GetString("Office", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string OpenFirmwareDialog {
            get {
                return ResourceManager.GetString("OpenFirmwareDialog", resourceCulture);
            }
        }
        
        public static string OpenString {
            get {
                return ResourceManager.GetString("OpenString", resourceCulture);
            }
        }
        
        public static string OpenVpnWithSelsatiaDevicePortalHelpText {
            get {
                return ResourceManager.GetString("OpenVpnWithSelsatiaDevicePortalHelpText", resourceCulture);
            }
        }
        
        public static string OpenVpnWithoutSelsatiaDevicePortalHelpText {
            get {
                return ResourceManager.GetString("OpenVpnWithoutSelsatiaDevicePortalHelpText", resourceCulture);
            }
        }
        
        public static string Operationsetting {
            get {
                return ResourceManager.GetString("Operationsetting", resourceCulture);
            }
        }
        
        public static string OutsideArea {
            get {
                return ResourceManager.GetString("OutsideArea", resourceCulture);
            }
        }
        
        public static string OverwriteAndStart {
            get {
                return ResourceManager.GetString("OverwriteAndStart", resourceCulture);
            }
        }
        
        public static string OverwriteProjectOnDevice {
            get {
                return ResourceManager.GetString("OverwriteProjectOnDevice", resourceCulture);
            }
        }
        
        public static string ParameterAdoptConfirmationContent {
            get {
                return ResourceManager.GetString("ParameterAdoptConfirmationContent", resourceCulture);
            }
        }
        
        public static string ParameterAdoptConfirmationTitle {
            get {
                return ResourceManager.GetString("ParameterAdoptConfirmationTitle", resourceCulture);
            }
        }
        
        public static string ParameterAllowedDecimalDigits {
            get {
                return ResourceManager.GetString("ParameterAllowedDecimalDigits", resourceCulture);
            }
        }
        
        public static string ParameterAllowedResolution {
            get {
                return ResourceManager.GetString("ParameterAllowedResolution", resourceCulture);
            }
        }
        
        public static string ParameterChangeConfirmationContent {
            get {
                return ResourceManager.GetString("ParameterChangeConfirmationContent", resourceCulture);
            }
        }
        
        public static string ParameterChangeConfirmationOk {
            get {
                return ResourceManager.GetString("ParameterChangeConfirmationOk", resourceCulture);
            }
        }
        
        public static string ParameterChangeConfirmationTitle {
            get {
                return ResourceManager.GetString("ParameterChangeConfirmationTitle", resourceCulture);
            }
        }
        
        public static string ParameterExpressionIsToLong {
            get {
                return ResourceManager.GetString("ParameterExpressionIsToLong", resourceCulture);
            }
        }
        
        public static string ParameterMaxValueIs {
            get {
                return ResourceManager.GetString("ParameterMaxValueIs", resourceCulture);
            }
        }
        
        public static string ParameterMinValueIs {
            get {
                return ResourceManager.GetString("ParameterMinValueIs", resourceCulture);
            }
        }
        
        public static string Parameters {
            get {
                return ResourceManager.GetString("Parameters", resourceCulture);
            }
        }
        
        public static string ParameterValueIsNotValid {
            get {
                return ResourceManager.GetString("ParameterValueIsNotValid", resourceCulture);
            }
        }
        
        public static string ParentComponentSelectionInformationText {
            get {
                return ResourceManager.GetString("ParentComponentSelectionInformationText", resourceCulture);
            }
        }
        
        public static string PasswordChanged {
            get {
                return ResourceManager.GetString("PasswordChanged", resourceCulture);
            }
        }
        
        public static string PasswordError {
            get {
                return ResourceManager.GetString("PasswordError", resourceCulture);
            }
        }
        
        public static string PasswordHintText {
            get {
                return ResourceManager.GetString("PasswordHintText", resourceCulture);
            }
        }
        
        public static string PasteExisting {
            get {
                return ResourceManager.GetString("PasteExisting", resourceCulture);
            }
        }
        
        public static string Person {
            get {
                return ResourceManager.GetString("Person", resourceCulture);
            }
        }
        
        public static string PinCodeGeneralValidationErrorString {
            get {
                return ResourceManager.GetString("PinCodeGeneralValidationErrorString", resourceCulture);
            }
        }
        
        public static string PinCodeHintText {
            get {
                return ResourceManager.GetString("PinCodeHintText", resourceCulture);
            }
        }
        
        public static string PinCodeValidationErrorString {
            get {
                return ResourceManager.GetString("PinCodeValidationErrorString", resourceCulture);
            }
        }
        
        public static string PinDescriptionLabelChangeWithKeyPad {
            get {
                return ResourceManager.GetString("PinDescriptionLabelChangeWithKeyPad", resourceCulture);
            }
        }
        
        public static string PinDescriptionLabelPinGettingStarted {
            get {
                return ResourceManager.GetString("PinDescriptionLabelPinGettingStarted", resourceCulture);
            }
        }
        
        public static string PleaseAddBuildingFirst {
            get {
                return ResourceManager.GetString("PleaseAddBuildingFirst", resourceCulture);
            }
        }
        
        public static string PopupMultipleParametersChanged {
            get {
                return ResourceManager.GetString("PopupMultipleParametersChanged", resourceCulture);
            }
        }
        
        public static string PopupMultipleParametersOfObjectTypeChanged {
            get {
                return ResourceManager.GetString("PopupMultipleParametersOfObjectTypeChanged", resourceCulture);
            }
        }
        
        public static string PopupNoParametersChanged {
            get {
                return ResourceManager.GetString("PopupNoParametersChanged", resourceCulture);
            }
        }
        
        public static string PortalHostNameEmpty {
            get {
                return ResourceManager.GetString("PortalHostNameEmpty", resourceCulture);
            }
        }
        
        public static string PortalPasswordEmpty {
            get {
                return ResourceManager.GetString("PortalPasswordEmpty", resourceCulture);
            }
        }
        
        public static string PreparingDownloadInProgressMessage {
            get {
                return ResourceManager.GetString("PreparingDownloadInProgressMessage", resourceCulture);
            }
        }
        
        public static string Print {
            get {
                return ResourceManager.GetString("Print", resourceCulture);
            }
        }
        
        public static string PrintDialogTitle {
            get {
                return ResourceManager.GetString("PrintDialogTitle", resourceCulture);
            }
        }
        
        public static string Private {
            get {
                return ResourceManager.GetString("Private", resourceCulture);
            }
        }
        
        public static string Profile_InnerTemperature {
            get {
                return ResourceManager.GetString("Profile.InnerTemperature", resourceCulture);
            }
        }
        
        public static string Profile_OuterTemperature {
            get {
                return ResourceManager.GetString("Profile.OuterTemperature", resourceCulture);
            }
        }
        
        public static string ProfileCollectionDefaultEntityName {
            get {
                return ResourceManager.GetString("ProfileCollectionDefaultEntityName", resourceCulture);
            }
        }
        
        public static string ProgressCheckingDevices {
            get {
                return ResourceManager.GetString("ProgressCheckingDevices", resourceCulture);
            }
        }
        
        public static string ProgressGroup_Configuring_DeviceCheck {
            get {
                return ResourceManager.GetString("ProgressGroup_Configuring_DeviceCheck", resourceCulture);
            }
        }
        
        public static string ProgressGroup_Configuring_FirmwareUpdate {
            get {
                return ResourceManager.GetString("ProgressGroup_Configuring_FirmwareUpdate", resourceCulture);
            }
        }
        
        public static string ProgressGroup_Configuring_Initializing {
            get {
                return ResourceManager.GetString("ProgressGroup_Configuring_Initializing", resourceCulture);
            }
        }
        
        public static string ProgressGroup_Configuring_Programming {
            get {
                return ResourceManager.GetString("ProgressGroup_Configuring_Programming", resourceCulture);
            }
        }
        
        public static string ProgressGroup_FirmwareUpdate {
            get {
                return ResourceManager.GetString("ProgressGroup_FirmwareUpdate", resourceCulture);
            }
        }
        
        public static string ProgressGroup_Initializing {
            get {
                return ResourceManager.GetString("ProgressGroup_Initializing", resourceCulture);
            }
        }
        
        public static string ProgressGroup_Merge {
            get {
                return ResourceManager.GetString("ProgressGroup_Merge", resourceCulture);
            }
        }
        
        public static string ProgressGroup_Upload {
            get {
                return ResourceManager.GetString("ProgressGroup_Upload", resourceCulture);
            }
        }
        
        public static string ProgressInitializingDevices {
            get {
                return ResourceManager.GetString("ProgressInitializingDevices", resourceCulture);
            }
        }
        
        public static string ProgressPhase1 {
            get {
                return ResourceManager.GetString("ProgressPhase1", resourceCulture);
            }
        }
        
        public static string ProgressProgrammingDevices {
            get {
                return ResourceManager.GetString("ProgressProgrammingDevices", resourceCulture);
            }
        }
        
        public static string ProgressUpdatingDevices {
            get {
                return ResourceManager.GetString("ProgressUpdatingDevices", resourceCulture);
            }
        }
        
        public static string ProjctBackupWasCreatedCloseProject {
            get {
                return ResourceManager.GetString("ProjctBackupWasCreatedCloseProject", resourceCulture);
            }
        }
        
        public static string ProjctBackupWasCreatedContent {
            get {
                return ResourceManager.GetString("ProjctBackupWasCreatedContent", resourceCulture);
            }
        }
        
        public static string ProjctBackupWasCreatedContinueWorking {
            get {
                return ResourceManager.GetString("ProjctBackupWasCreatedContinueWorking", resourceCulture);
            }
        }
        
        public static string ProjctBackupWasCreatedTitle {
            get {
                return ResourceManager.GetString("ProjctBackupWasCreatedTitle", resourceCulture);
            }
        }
        
        public static string Project {
            get {
                return ResourceManager.GetString("Project", resourceCulture);
            }
        }
        
        public static string Project_has_a_newer_Version_Content {
            get {
                return ResourceManager.GetString("Project_has_a_newer_Version_Content", resourceCulture);
            }
        }
        
        public static string Project_has_a_newer_Version_Titel {
            get {
                return ResourceManager.GetString("Project_has_a_newer_Version_Titel", resourceCulture);
            }
        }
        
        public static string Project_has_a_older_Version_Content {
            get {
                return ResourceManager.GetString("Project_has_a_older_Version_Content", resourceCulture);
            }
        }
        
        public static string Project_has_a_older_Version_Titel {
            get {
                return ResourceManager.GetString("Project_has_a_older_Version_Titel", resourceCulture);
            }
        }
        
        public static string Project_has_an_other_version_Content {
            get {
                return ResourceManager.GetString("Project_has_an_other_version_Content", resourceCulture);
            }
        }
        
        public static string Project_has_an_other_version_Title {
            get {
                return ResourceManager.GetString("Project_has_an_other_version_Title", resourceCulture);
            }
        }
        
        public static string Project_has_to_be_converted_Content {
            get {
                return ResourceManager.GetString("Project_has_to_be_converted_Content", resourceCulture);
            }
        }
        
        public static string ProjectConversionDataPointHasBeenDeleted {
            get {
                return ResourceManager.GetString("ProjectConversionDataPointHasBeenDeleted", resourceCulture);
            }
        }
        
        public static string ProjectConversionDataPointHasBeenDeleted_2 {
            get {
                return ResourceManager.GetString("ProjectConversionDataPointHasBeenDeleted_2", resourceCulture);
            }
        }
        
        public static string ProjectConversionFailed {
            get {
                return ResourceManager.GetString("ProjectConversionFailed", resourceCulture);
            }
        }
    }
}
