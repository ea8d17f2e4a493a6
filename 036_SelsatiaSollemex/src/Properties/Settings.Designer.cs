namespace Selsatia.Sollemex.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.7.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-GB")]
        public string Initiallanguage {
            get {
                return ((string)(this["Initiallanguage"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("15")]
        public uint SdaTimeout {
            get {
                return ((uint)(this["SdaTimeout"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://download.vendor.example/data2/projectassistantreleaseinfos.xml")]
        public string ReleaseInformationUrl {
            get {
                return ((string)(this["ReleaseInformationUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://download.vendor.example/data2/readme.pdf?typecode={typecode}&version={version}&langua" +
            "gecodeOBVOBEX={languagecodeOBVOBEX}&languagecodeSystem={languagecodeSystem}")]
        public string DevicePackagesReleaseNotesUrl {
            get {
                return ((string)(this["DevicePackagesReleaseNotesUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://download.vendor.example/data2/obvobex_readme_{version}_{languagecode}.pdf")]
        public string OBVOBEXReleaseNotesUrl {
            get {
                return ((string)(this["OBVOBEXReleaseNotesUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IgnoreProxyForDeviceCommunication {
            get {
                return ((bool)(this["IgnoreProxyForDeviceCommunication"]));
            }
        }
    }
}
