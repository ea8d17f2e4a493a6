using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using static System.Configuration.SettingsBase;

namespace Selsatia.Sollemex.Core.Commissioning.Properties
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("1.2")]
        public double ComponentConfigurationErrorQuotient
        {
            get
            {
                return (double)this["ComponentConfigurationErrorQuotient"];
            }
            set
            {
                this["ComponentConfigurationErrorQuotient"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("30")]
        public int ComponentConfigurationDefaultComponentConfigurationEstimationSeconds
        {
            get
            {
                return (int)this["ComponentConfigurationDefaultComponentConfigurationEstimationSeconds"];
            }
            set
            {
                this["ComponentConfigurationDefaultComponentConfigurationEstimationSeconds"] = value;
            }
        }
    }
}
