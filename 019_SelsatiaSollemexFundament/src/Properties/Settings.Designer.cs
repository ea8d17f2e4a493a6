namespace Selsatia.Sollemex.Fundament.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.7.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }
    }

    public sealed partial class Settings
    {

        public Settings()
        {
        }

        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e)
        {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e)
        {
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public uint SdaTimeout
        {
            get
            {
                return ((uint)(this["SdaTimeout"]));
            }
            set
            {
                this["SdaTimeout"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IgnoreProxyForDeviceCommunication
        {
            get
            {
                return ((bool)(this["IgnoreProxyForDeviceCommunication"]));
            }
            set
            {
                this["IgnoreProxyForDeviceCommunication"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://download.vendor.example/data2/projectassistantreleaseinfos.xml")]
        public string ReleaseInformationUrl
        {
            get
            {
                return ((string)(this["ReleaseInformationUrl"]));
            }
            set
            {
                this["ReleaseInformationUrl"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://download.vendor.example/data2/releasenotes-{typecode}-{version}-{languagecodeOBVOBEX}.pdf")]
        public string DevicePackagesReleaseNotesUrl
        {
            get
            {
                return ((string)(this["DevicePackagesReleaseNotesUrl"]));
            }
            set
            {
                this["DevicePackagesReleaseNotesUrl"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://download.vendor.example/data2/obvobex_readme_{version}_{languagecode}.pdf")]
        public string OBVOBEXReleaseNotesUrl
        {
            get
            {
                return ((string)(this["OBVOBEXReleaseNotesUrl"]));
            }
            set
            {
                this["OBVOBEXReleaseNotesUrl"] = value;
            }
        }
    }
}
