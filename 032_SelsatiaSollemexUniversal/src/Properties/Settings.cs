// Settings of the shared client library that the client parts read and write: user-scoped
// values are saved per user, application-scoped values come from the program's app.config.
// Addresses point at this machine by default (the configuration service that
// 030_SelsatiaServiceWindowsService starts: host manager on 8880, notifications on 8881,
// configuration service on 8882). Only types that load without WPF are used here, so the
// settings can be read under Mono; the main window's state belongs to the program's own settings.
namespace Selsatia.Sollemex.Universal.Properties {
    
    
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AdvancedTemplatesExpandState {
            get {
                return ((bool)(this["AdvancedTemplatesExpandState"]));
            }
            set {
                this["AdvancedTemplatesExpandState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BuildingSidebarRightExpanded {
            get {
                return ((bool)(this["BuildingSidebarRightExpanded"]));
            }
            set {
                this["BuildingSidebarRightExpanded"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BuildingsSidebarLeftExpanded {
            get {
                return ((bool)(this["BuildingsSidebarLeftExpanded"]));
            }
            set {
                this["BuildingsSidebarLeftExpanded"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection ConfirmedVersionInfo {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["ConfirmedVersionInfo"]));
            }
            set {
                this["ConfirmedVersionInfo"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CurrentLanguage {
            get {
                return ((string)(this["CurrentLanguage"]));
            }
            set {
                this["CurrentLanguage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ShowAddressAfterName")]
        public string DataPointDisplayStyle {
            get {
                return ((string)(this["DataPointDisplayStyle"]));
            }
            set {
                this["DataPointDisplayStyle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DatapointsSidebarLeftExpanded {
            get {
                return ((bool)(this["DatapointsSidebarLeftExpanded"]));
            }
            set {
                this["DatapointsSidebarLeftExpanded"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DatapointsSidebarRightExpanded {
            get {
                return ((bool)(this["DatapointsSidebarRightExpanded"]));
            }
            set {
                this["DatapointsSidebarRightExpanded"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0001-01-01")]
        public global::System.DateTime DateOfLastInitLanguageSet {
            get {
                return ((global::System.DateTime)(this["DateOfLastInitLanguageSet"]));
            }
            set {
                this["DateOfLastInitLanguageSet"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string GridIndexes {
            get {
                return ((string)(this["GridIndexes"]));
            }
            set {
                this["GridIndexes"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string GridWidths {
            get {
                return ((string)(this["GridWidths"]));
            }
            set {
                this["GridWidths"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LogicSidebarLeftExpanded {
            get {
                return ((bool)(this["LogicSidebarLeftExpanded"]));
            }
            set {
                this["LogicSidebarLeftExpanded"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LogicSidebarRightExpanded {
            get {
                return ((bool)(this["LogicSidebarRightExpanded"]));
            }
            set {
                this["LogicSidebarRightExpanded"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LogicpagemanagementSidebarRightExpanded {
            get {
                return ((bool)(this["LogicpagemanagementSidebarRightExpanded"]));
            }
            set {
                this["LogicpagemanagementSidebarRightExpanded"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ScanSessionData {
            get {
                return ((string)(this["ScanSessionData"]));
            }
            set {
                this["ScanSessionData"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8882/service/configuration/")]
        public string ServiceUri {
            get {
                return ((string)(this["ServiceUri"]));
            }
            set {
                this["ServiceUri"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8882/service/configuration/")]
        public string ServiceUriForIntegrationTests {
            get {
                return ((string)(this["ServiceUriForIntegrationTests"]));
            }
            set {
                this["ServiceUriForIntegrationTests"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection ServiceUris {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["ServiceUris"]));
            }
            set {
                this["ServiceUris"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SyriTroAssistantEnabled {
            get {
                return ((bool)(this["SyriTroAssistantEnabled"]));
            }
            set {
                this["SyriTroAssistantEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SyriTroAssistantHelpVideosEnabled {
            get {
                return ((bool)(this["SyriTroAssistantHelpVideosEnabled"]));
            }
            set {
                this["SyriTroAssistantHelpVideosEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserName {
            get {
                return ((string)(this["UserName"]));
            }
            set {
                this["UserName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserProjectsSelectedItem {
            get {
                return ((string)(this["UserProjectsSelectedItem"]));
            }
            set {
                this["UserProjectsSelectedItem"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DoNotShowOldProjectsDialog {
            get {
                return ((bool)(this["DoNotShowOldProjectsDialog"]));
            }
            set {
                this["DoNotShowOldProjectsDialog"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int UserProjectsSortId {
            get {
                return ((int)(this["UserProjectsSortId"]));
            }
            set {
                this["UserProjectsSortId"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double VirtualScreenWidth {
            get {
                return ((double)(this["VirtualScreenWidth"]));
            }
            set {
                this["VirtualScreenWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("768")]
        public double WindowHeight {
            get {
                return ((double)(this["WindowHeight"]));
            }
            set {
                this["WindowHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double WindowLeft {
            get {
                return ((double)(this["WindowLeft"]));
            }
            set {
                this["WindowLeft"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double WindowTop {
            get {
                return ((double)(this["WindowTop"]));
            }
            set {
                this["WindowTop"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1024")]
        public double WindowWidth {
            get {
                return ((double)(this["WindowWidth"]));
            }
            set {
                this["WindowWidth"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DeviceIdForDownloadReferenceProjectTest {
            get {
                return ((string)(this["DeviceIdForDownloadReferenceProjectTest"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DownloadExportFilePath {
            get {
                return ((string)(this["DownloadExportFilePath"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8881")]
        public int HostManagerLongPollingRequestPort {
            get {
                return ((int)(this["HostManagerLongPollingRequestPort"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8880/service/configuration/")]
        public string HostManagerServiceUri {
            get {
                return ((string)(this["HostManagerServiceUri"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1")]
        public string Localhost {
            get {
                return ((string)(this["Localhost"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int MaxNumberOfDevices {
            get {
                return ((int)(this["MaxNumberOfDevices"]));
            }
        }
    }
}
