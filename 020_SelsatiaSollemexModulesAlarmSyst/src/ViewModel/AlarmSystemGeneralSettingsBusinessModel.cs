/*
 * Turns a language code into a display name from the shared resources. Hyphens are removed to form
 * the resource key, which is looked up first in the current UI culture and then in en-GB. The code
 * itself is returned when both lookups give null or empty text.
 */
#nullable disable
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;

public class AlarmSystemGeneralSettingsBusinessModel : IAlarmSystemGeneralSettingsBusinessModel
{
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "No information available regarding which exceptions might occur.")]
    public String GetLanguageName(String languageCode)
    {
        if (languageCode != null)
        {
            // Example: "fr-CA" becomes the key "frCA", and if neither lookup finds text, "fr-CA"
            // is returned unchanged; a null code returns null.
            String resourceId = languageCode.Replace("-", string.Empty);

            String languageString = Selsatia.Sollemex.Resources.Resources.ResourceManager.GetString(resourceId);
            if (!string.IsNullOrEmpty(languageString))
            {
                return languageString;
            }

            // If there is no language native we should try en-gb as fallback 
            String languageStringFallback = Selsatia.Sollemex.Resources.Resources.ResourceManager.GetString(resourceId, new CultureInfo("en-GB"));
            if (!string.IsNullOrEmpty(languageStringFallback))
            {
                return languageStringFallback;
            }
        }

        return languageCode;
    }
}
