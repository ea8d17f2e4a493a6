using System.Windows;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    /// <summary>
    /// The only member maps a language code to its display name.
    /// </summary>
    public interface IAlarmSystemGeneralSettingsBusinessModel
    {
        /// <summary>
        /// Get the language name as it schould be displayed.
        /// </summary>
        string GetLanguageName(string languageCode);
    }
}
