namespace Selsatia.Sollemex.Properties
{
    using System.Configuration;
    using System.Windows;

    /// <summary>
    /// The shell window's own settings. Its state is a WPF type, which Universal's settings do not hold:
    /// there it would break every settings read under Mono.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("Normal")]
        public WindowState WindowState
        {
            get => (WindowState)this["WindowState"];
            set => this["WindowState"] = value;
        }
    }
}
