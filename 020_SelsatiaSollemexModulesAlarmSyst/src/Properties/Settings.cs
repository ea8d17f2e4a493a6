namespace Selsatia.Sollemex.Modules.AlarmSystem.Properties
{
    using System.Collections.Specialized;
    using System.Configuration;

    /// <summary>
    /// The alarm module's settings: the lengths the alarm control unit (MCU) and its keypads store for names and
    /// telephone numbers, and the languages the control unit offers.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting]
        [DefaultSettingValue("32")]
        public int MaxMcuSupportedStringLength => (int)this["MaxMcuSupportedStringLength"];

        [ApplicationScopedSetting]
        [DefaultSettingValue("16")]
        public int MaxKeypadSupportedStringLength => (int)this["MaxKeypadSupportedStringLength"];

        [ApplicationScopedSetting]
        [DefaultSettingValue("16")]
        public int MaxKeyPadSupportedTelefoneNumberStringLength => (int)this["MaxKeyPadSupportedTelefoneNumberStringLength"];

        [ApplicationScopedSetting]
        [DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?><ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><string>de-DE</string><string>en-GB</string><string>fr-FR</string><string>it-IT</string><string>nl-NL</string></ArrayOfString>")]
        public StringCollection SystemLanguages => (StringCollection)this["SystemLanguages"];
    }
}
