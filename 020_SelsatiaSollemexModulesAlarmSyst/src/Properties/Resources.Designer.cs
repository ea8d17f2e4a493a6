namespace Selsatia.Sollemex.Modules.AlarmSystem.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Battery Bad.
        /// </summary>
        public static string AlarmDiagnosticsBatteryBad {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsBatteryBad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Battery Good.
        /// </summary>
        public static string AlarmDiagnosticsBatteryGood {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsBatteryGood", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Battery Unknown.
        /// </summary>
        public static string AlarmDiagnosticsBatteryUnknown {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsBatteryUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Help Text.
        /// </summary>
        public static string AlarmDiagnosticsHelpText {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsHelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Installer Help Text.
        /// </summary>
        public static string AlarmDiagnosticsInstallerHelpText {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsInstallerHelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Signal Bad.
        /// </summary>
        public static string AlarmDiagnosticsSignalBad {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsSignalBad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Signal Good.
        /// </summary>
        public static string AlarmDiagnosticsSignalGood {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsSignalGood", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Signal No Connection.
        /// </summary>
        public static string AlarmDiagnosticsSignalNoConnection {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsSignalNoConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Signal Unknown.
        /// </summary>
        public static string AlarmDiagnosticsSignalUnknown {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsSignalUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Start Installer Test.
        /// </summary>
        public static string AlarmDiagnosticsStartInstallerTest {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsStartInstallerTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Stop Installer Test.
        /// </summary>
        public static string AlarmDiagnosticsStopInstallerTest {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsStopInstallerTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Test Status Direct Connection.
        /// </summary>
        public static string AlarmDiagnosticsTestStatusDirectConnection {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsTestStatusDirectConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Test Status Repeater Connection.
        /// </summary>
        public static string AlarmDiagnosticsTestStatusRepeaterConnection {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsTestStatusRepeaterConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Diagnostics Tile Description.
        /// </summary>
        public static string AlarmDiagnosticsTileDescription {
            get {
                return ResourceManager.GetString("AlarmDiagnosticsTileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Io Config List View.
        /// </summary>
        public static string AlarmIoConfigListView {
            get {
                return ResourceManager.GetString("AlarmIoConfigListView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm System Component Create Error.
        /// </summary>
        public static string AlarmSystemComponentCreateError {
            get {
                return ResourceManager.GetString("AlarmSystemComponentCreateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm System Inevitability Disabled.
        /// </summary>
        public static string AlarmSystemInevitabilityDisabled {
            get {
                return ResourceManager.GetString("AlarmSystemInevitabilityDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm System Tile Description.
        /// </summary>
        public static string AlarmSystemTileDescription {
            get {
                return ResourceManager.GetString("AlarmSystemTileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm System Validator Alarm Component.
        /// </summary>
        public static string AlarmSystemValidatorAlarmComponent {
            get {
                return ResourceManager.GetString("AlarmSystemValidatorAlarmComponent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm System Validator Alarm Rule.
        /// </summary>
        public static string AlarmSystemValidatorAlarmRule {
            get {
                return ResourceManager.GetString("AlarmSystemValidatorAlarmRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm System Validator User Managment.
        /// </summary>
        public static string AlarmSystemValidatorUserManagment {
            get {
                return ResourceManager.GetString("AlarmSystemValidatorUserManagment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm Validator Ntp And Manual Are Set {0}.
        /// </summary>
        public static string AlarmValidatorNtpAndManualAreSet {
            get {
                return ResourceManager.GetString("AlarmValidatorNtpAndManualAreSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alert Settings.
        /// </summary>
        public static string AlertSettings {
            get {
                return ResourceManager.GetString("AlertSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to And.
        /// </summary>
        public static string And {
            get {
                return ResourceManager.GetString("And", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cms Rule Account Number Not Set.
        /// </summary>
        public static string CmsRuleAccountNumberNotSet {
            get {
                return ResourceManager.GetString("CmsRuleAccountNumberNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comonent Hardware Id Needed Tool Tip Text.
        /// </summary>
        public static string ComonentHardwareIdNeededToolTipText {
            get {
                return ResourceManager.GetString("ComonentHardwareIdNeededToolTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Company Name Of Profile Truncation Validator Message.
        /// </summary>
        public static string CompanyNameOfProfileTruncationValidatorMessage {
            get {
                return ResourceManager.GetString("CompanyNameOfProfileTruncationValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Components.
        /// </summary>
        public static string Components {
            get {
                return ResourceManager.GetString("Components", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure Security Tile Description.
        /// </summary>
        public static string ConfigureSecurityTileDescription {
            get {
                return ResourceManager.GetString("ConfigureSecurityTileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conflicting Restriction Configuration.
        /// </summary>
        public static string ConflictingRestrictionConfiguration {
            get {
                return ResourceManager.GetString("ConflictingRestrictionConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Pair Error Device Connection Not Established.
        /// </summary>
        public static string DevicePairErrorDeviceConnectionNotEstablished {
            get {
                return ResourceManager.GetString("DevicePairErrorDeviceConnectionNotEstablished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Pair Error Hardware Id Not Received.
        /// </summary>
        public static string DevicePairErrorHardwareIdNotReceived {
            get {
                return ResourceManager.GetString("DevicePairErrorHardwareIdNotReceived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hardware Id Is Missing {0}.
        /// </summary>
        public static string HardwareIdIsMissing {
            get {
                return ResourceManager.GetString("HardwareIdIsMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IOModules.
        /// </summary>
        public static string IOModules {
            get {
                return ResourceManager.GetString("IOModules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inevitability Validator Error.
        /// </summary>
        public static string InevitabilityValidatorError {
            get {
                return ResourceManager.GetString("InevitabilityValidatorError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inevitability Validator Error Key Pads In Blocking Device Mode {0}.
        /// </summary>
        public static string InevitabilityValidatorErrorKeyPadsInBlockingDeviceMode {
            get {
                return ResourceManager.GetString("InevitabilityValidatorErrorKeyPadsInBlockingDeviceMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inevitability Validator Error More Than On Keypad In Block Lock Mode {0}.
        /// </summary>
        public static string InevitabilityValidatorErrorMoreThanOnKeypadInBlockLockMode {
            get {
                return ResourceManager.GetString("InevitabilityValidatorErrorMoreThanOnKeypadInBlockLockMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inevitability Validator Error No Keypad In Block Lock Or Blocking Mode {0}.
        /// </summary>
        public static string InevitabilityValidatorErrorNoKeypadInBlockLockOrBlockingMode {
            get {
                return ResourceManager.GetString("InevitabilityValidatorErrorNoKeypadInBlockLockOrBlockingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inevitability Validator Error One Kyepad In Block Lock And At Least One In Blocking Mode {0}.
        /// </summary>
        public static string InevitabilityValidatorErrorOneKyepadInBlockLockAndAtLeastOneInBlockingMode {
            get {
                return ResourceManager.GetString("InevitabilityValidatorErrorOneKyepadInBlockLockAndAtLeastOneInBlockingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input Config Then Action Normally Closed.
        /// </summary>
        public static string InputConfigThenActionNormallyClosed {
            get {
                return ResourceManager.GetString("InputConfigThenActionNormallyClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input Config Then Action Normally Opened.
        /// </summary>
        public static string InputConfigThenActionNormallyOpened {
            get {
                return ResourceManager.GetString("InputConfigThenActionNormallyOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inputs.
        /// </summary>
        public static string Inputs {
            get {
                return ResourceManager.GetString("Inputs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installer Test Run Confirmation Confirm.
        /// </summary>
        public static string InstallerTestRunConfirmationConfirm {
            get {
                return ResourceManager.GetString("InstallerTestRunConfirmationConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installer Test Run Confirmation Header.
        /// </summary>
        public static string InstallerTestRunConfirmationHeader {
            get {
                return ResourceManager.GetString("InstallerTestRunConfirmationHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installer Test Run Confirmation Hints.
        /// </summary>
        public static string InstallerTestRunConfirmationHints {
            get {
                return ResourceManager.GetString("InstallerTestRunConfirmationHints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installer Test Run Confirmation Introduction.
        /// </summary>
        public static string InstallerTestRunConfirmationIntroduction {
            get {
                return ResourceManager.GetString("InstallerTestRunConfirmationIntroduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installer Test Stop Confirmation Confirm.
        /// </summary>
        public static string InstallerTestStopConfirmationConfirm {
            get {
                return ResourceManager.GetString("InstallerTestStopConfirmationConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installer Test Stop Confirmation Content.
        /// </summary>
        public static string InstallerTestStopConfirmationContent {
            get {
                return ResourceManager.GetString("InstallerTestStopConfirmationContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installer Test Stop Confirmation Header.
        /// </summary>
        public static string InstallerTestStopConfirmationHeader {
            get {
                return ResourceManager.GetString("InstallerTestStopConfirmationHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ip Address Invalid.
        /// </summary>
        public static string IpAddressInvalid {
            get {
                return ResourceManager.GetString("IpAddressInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keyfobs.
        /// </summary>
        public static string Keyfobs {
            get {
                return ResourceManager.GetString("Keyfobs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keypads.
        /// </summary>
        public static string Keypads {
            get {
                return ResourceManager.GetString("Keypads", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading.
        /// </summary>
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main Security Area Validator Component {0}.
        /// </summary>
        public static string MainSecurityAreaValidatorComponent {
            get {
                return ResourceManager.GetString("MainSecurityAreaValidatorComponent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main Security Area Validator Control Unit.
        /// </summary>
        public static string MainSecurityAreaValidatorControlUnit {
            get {
                return ResourceManager.GetString("MainSecurityAreaValidatorControlUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main Security Area Validator Source.
        /// </summary>
        public static string MainSecurityAreaValidatorSource {
            get {
                return ResourceManager.GetString("MainSecurityAreaValidatorSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Menu Open String.
        /// </summary>
        public static string MenuOpenString {
            get {
                return ResourceManager.GetString("MenuOpenString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Missing Installer Pin.
        /// </summary>
        public static string MissingInstallerPin {
            get {
                return ResourceManager.GetString("MissingInstallerPin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motation Detector Range Needs To Be Adjusted {0}.
        /// </summary>
        public static string MotationDetectorRangeNeedsToBeAdjusted {
            get {
                return ResourceManager.GetString("MotationDetectorRangeNeedsToBeAdjusted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion Detector Cam Camera Detection Profile2.
        /// </summary>
        public static string MotionDetectorCamCameraDetectionProfile2 {
            get {
                return ResourceManager.GetString("MotionDetectorCamCameraDetectionProfile2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion Detector Cam Camera Detection Profile3.
        /// </summary>
        public static string MotionDetectorCamCameraDetectionProfile3 {
            get {
                return ResourceManager.GetString("MotionDetectorCamCameraDetectionProfile3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion Detector Cam Motion Detection Profile0.
        /// </summary>
        public static string MotionDetectorCamMotionDetectionProfile0 {
            get {
                return ResourceManager.GetString("MotionDetectorCamMotionDetectionProfile0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion Detector Cam Motion Detection Profile1.
        /// </summary>
        public static string MotionDetectorCamMotionDetectionProfile1 {
            get {
                return ResourceManager.GetString("MotionDetectorCamMotionDetectionProfile1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion Detector Cam Motion Detection Profile2.
        /// </summary>
        public static string MotionDetectorCamMotionDetectionProfile2 {
            get {
                return ResourceManager.GetString("MotionDetectorCamMotionDetectionProfile2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion Detector Cam Motion Detection Profile3.
        /// </summary>
        public static string MotionDetectorCamMotionDetectionProfile3 {
            get {
                return ResourceManager.GetString("MotionDetectorCamMotionDetectionProfile3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion Detector Cams.
        /// </summary>
        public static string MotionDetectorCams {
            get {
                return ResourceManager.GetString("MotionDetectorCams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion Detector Profile0.
        /// </summary>
        public static string MotionDetectorProfile0 {
            get {
                return ResourceManager.GetString("MotionDetectorProfile0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion Detector Profile1.
        /// </summary>
        public static string MotionDetectorProfile1 {
            get {
                return ResourceManager.GetString("MotionDetectorProfile1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion Detector Profile2.
        /// </summary>
        public static string MotionDetectorProfile2 {
            get {
                return ResourceManager.GetString("MotionDetectorProfile2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion Detector Profile3.
        /// </summary>
        public static string MotionDetectorProfile3 {
            get {
                return ResourceManager.GetString("MotionDetectorProfile3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Component Truncation Validator Message.
        /// </summary>
        public static string NameComponentTruncationValidatorMessage {
            get {
                return ResourceManager.GetString("NameComponentTruncationValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Input Output Trancation Validation Message.
        /// </summary>
        public static string NameInputOutputTrancationValidationMessage {
            get {
                return ResourceManager.GetString("NameInputOutputTrancationValidationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Of Physical Device Truncation Validator Message.
        /// </summary>
        public static string NameOfPhysicalDeviceTruncationValidatorMessage {
            get {
                return ResourceManager.GetString("NameOfPhysicalDeviceTruncationValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Of User Truncation Validator Message.
        /// </summary>
        public static string NameOfUserTruncationValidatorMessage {
            get {
                return ResourceManager.GetString("NameOfUserTruncationValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Rule Truncation Validator Message.
        /// </summary>
        public static string NameRuleTruncationValidatorMessage {
            get {
                return ResourceManager.GetString("NameRuleTruncationValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Security Area Truncation Validator Message.
        /// </summary>
        public static string NameSecurityAreaTruncationValidatorMessage {
            get {
                return ResourceManager.GetString("NameSecurityAreaTruncationValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Assigned Security Area {0}.
        /// </summary>
        public static string NoAssignedSecurityArea {
            get {
                return ResourceManager.GetString("NoAssignedSecurityArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Config Then Action Normally Closed.
        /// </summary>
        public static string OutputConfigThenActionNormallyClosed {
            get {
                return ResourceManager.GetString("OutputConfigThenActionNormallyClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Config Then Action Normally Opened.
        /// </summary>
        public static string OutputConfigThenActionNormallyOpened {
            get {
                return ResourceManager.GetString("OutputConfigThenActionNormallyOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Outputs.
        /// </summary>
        public static string Outputs {
            get {
                return ResourceManager.GetString("Outputs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Phone Number Invalid.
        /// </summary>
        public static string PhoneNumberInvalid {
            get {
                return ResourceManager.GetString("PhoneNumberInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Phone Number Of Profile Truncation Validator Message.
        /// </summary>
        public static string PhoneNumberOfProfileTruncationValidatorMessage {
            get {
                return ResourceManager.GetString("PhoneNumberOfProfileTruncationValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RFDoorcylinder.
        /// </summary>
        public static string RFDoorcylinder {
            get {
                return ResourceManager.GetString("RFDoorcylinder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repeater.
        /// </summary>
        public static string Repeater {
            get {
                return ResourceManager.GetString("Repeater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security Area Default Name {0}.
        /// </summary>
        public static string SecurityAreaDefaultName {
            get {
                return ResourceManager.GetString("SecurityAreaDefaultName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security Area With Unused External Detectors And Without Keypad {0}.
        /// </summary>
        public static string SecurityAreaWithUnusedExternalDetectorsAndWithoutKeypad {
            get {
                return ResourceManager.GetString("SecurityAreaWithUnusedExternalDetectorsAndWithoutKeypad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security Area Without Keypad {0}.
        /// </summary>
        public static string SecurityAreaWithoutKeypad {
            get {
                return ResourceManager.GetString("SecurityAreaWithoutKeypad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security Guard Default Name.
        /// </summary>
        public static string SecurityGuardDefaultName {
            get {
                return ResourceManager.GetString("SecurityGuardDefaultName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sirens.
        /// </summary>
        public static string Sirens {
            get {
                return ResourceManager.GetString("Sirens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to String Truncation Validator Message {0} {1}.
        /// </summary>
        public static string StringTruncationValidatorMessage {
            get {
                return ResourceManager.GetString("StringTruncationValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Truncated For As2 Mcu.
        /// </summary>
        public static string TruncatedForAs2Mcu {
            get {
                return ResourceManager.GetString("TruncatedForAs2Mcu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Name Of Profile Truncation Validator Message.
        /// </summary>
        public static string UserNameOfProfileTruncationValidatorMessage {
            get {
                return ResourceManager.GetString("UserNameOfProfileTruncationValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vd SHome External Detectors Validator Message.
        /// </summary>
        public static string VdSHomeExternalDetectorsValidatorMessage {
            get {
                return ResourceManager.GetString("VdSHomeExternalDetectorsValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vd SHome Pet Alarm Validator Message.
        /// </summary>
        public static string VdSHomePetAlarmValidatorMessage {
            get {
                return ResourceManager.GetString("VdSHomePetAlarmValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vd SHome Sluice Function Validator Message.
        /// </summary>
        public static string VdSHomeSluiceFunctionValidatorMessage {
            get {
                return ResourceManager.GetString("VdSHomeSluiceFunctionValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vds Home Arming Order Validator Message.
        /// </summary>
        public static string VdsHomeArmingOrderValidatorMessage {
            get {
                return ResourceManager.GetString("VdsHomeArmingOrderValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vds Home Bypass Validator Message.
        /// </summary>
        public static string VdsHomeBypassValidatorMessage {
            get {
                return ResourceManager.GetString("VdsHomeBypassValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vds Home Frequency Hopping Validator Message.
        /// </summary>
        public static string VdsHomeFrequencyHoppingValidatorMessage {
            get {
                return ResourceManager.GetString("VdsHomeFrequencyHoppingValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vds Home Two Trigger On Component Validator Message {0}.
        /// </summary>
        public static string VdsHomeTwoTriggerOnComponentValidatorMessage {
            get {
                return ResourceManager.GetString("VdsHomeTwoTriggerOnComponentValidatorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vds Home Validator Error Source.
        /// </summary>
        public static string VdsHomeValidatorErrorSource {
            get {
                return ResourceManager.GetString("VdsHomeValidatorErrorSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wireless Async Devices.
        /// </summary>
        public static string WirelessAsyncDevices {
            get {
                return ResourceManager.GetString("WirelessAsyncDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wireless Sync Devices.
        /// </summary>
        public static string WirelessSyncDevices {
            get {
                return ResourceManager.GetString("WirelessSyncDevices", resourceCulture);
            }
        }
    }
}
