namespace Selsatia.Sollemex.Core.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.2.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.SettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExportRunningProjectPath
        {
            get
            {
                return ((string)(this["ExportRunningProjectPath"]));
            }
            set
            {
                this["ExportRunningProjectPath"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValueAttribute("RunningProject_{0}.zip")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ExportRunningProjectFileName
        {
            get
            {
                return ((string)(this["ExportRunningProjectFileName"]));
            }
            set
            {
                this["ExportRunningProjectFileName"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string DiscoverMacAddressFilter
        {
            get
            {
                return ((string)(this["DiscoverMacAddressFilter"]));
            }
            set
            {
                this["DiscoverMacAddressFilter"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://dev-cloudservices.example")]
        public string UsageStatisticsHost
        {
            get
            {
                return ((string)(this["UsageStatisticsHost"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/api/usage-stats/v1/post")]
        public string UsageStatisticsPath
        {
            get
            {
                return ((string)(this["UsageStatisticsPath"]));
            }
        }
    }
}
