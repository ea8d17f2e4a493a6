/*
 * Holds two process-wide cultures in static properties, both seeded from the current UI culture
 * when the type is first used. The static setters replace them, and the instance properties read
 * the same shared values, so every instance sees a change at once.
 */
using System.Globalization;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class CultureInfoHelper : ICultureInfoHelper
    {
        static CultureInfoHelper()
        {
            UiCultureInfo     = CultureInfo.CurrentUICulture;
            SystemCultureInfo = CultureInfo.CurrentUICulture;
        }

        public static CultureInfo UiCultureInfo { get; private set; }
        public static CultureInfo SystemCultureInfo { get; private set; }
        /// <summary>
        /// The name comes from the culture's CompareInfo, which names its sorting and comparison
        /// rules.
        /// </summary>
        public static string      UiCultureName     => UiCultureInfo.CompareInfo.Name;
        public static string      SystemCultureName => SystemCultureInfo.CompareInfo.Name;

        public CultureInfo UiCulture     => UiCultureInfo;
        public CultureInfo SystemCulture => SystemCultureInfo;

        public static void SetUiCulture(CultureInfo cultureInfo)     => UiCultureInfo     = cultureInfo;
        public static void SetSystemCulture(CultureInfo cultureInfo) => SystemCultureInfo = cultureInfo;

    }
}
