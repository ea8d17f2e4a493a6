/*
 * TypeConverter between text and the UserGroupBuildInName enum for the four built-in group names.
 * It works like the user-name converter: input is matched in lowercase using the supplied culture,
 * output uses capitalized plural names, and anything unrecognized is logged as a warning and gives
 * null.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Selsatia.Sollemex.Universal;
using log4net;

namespace Sollemex.LegacyModule.User.ViewModel
{
    public class UserGroupBuildInNameConverter : TypeConverter
    {
        /// <summary>
        /// Logger named after this converter type, used for the unrecognized-value warnings.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only UserGroupBuildInName is reported as a destination type.
            if (destinationType == typeof(UserGroupBuildInName))
            {
                return true;
            }
            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var stringValue = (string)value;

            // Only the plural forms match: guest is not recognized and returns null, while GUESTS
            // gives Guests.
            switch (stringValue.ToLower(culture))
            {
                case "administrators":
                    return UserGroupBuildInName.Administrators;

                case "installers":
                    return UserGroupBuildInName.Installers;

                case "guests":
                    return UserGroupBuildInName.Guests;

                case "residents":
                    return UserGroupBuildInName.Residents;

                default:
                    Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to convert '{0}' to UserGroupBuildInName", stringValue));

                    return null;
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var stringValue = (UserGroupBuildInName)value;

            switch (stringValue)
            {
                case UserGroupBuildInName.Administrators:
                    return "Administrators";

                case UserGroupBuildInName.Installers:
                    return "Installers";

                case UserGroupBuildInName.Guests:
                    return "Guests";

                case UserGroupBuildInName.Residents:
                    return "Residents";

                default:
                    // Reached for any value outside the four named members; the warning includes
                    // the value and null is returned.
                    Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to convert {0}, to string representation.", (UserGroupBuildInName)value));

                    return null;
            }
        }
    }
}
