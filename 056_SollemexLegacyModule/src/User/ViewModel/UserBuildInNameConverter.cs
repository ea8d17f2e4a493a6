/*
 * TypeConverter between text and the UserBuildInName enum, covering five built-in user names.
 * Parsing lowercases the input with the supplied culture and matches it against fixed lowercase
 * names, while formatting maps each value to its capitalized English name. Unknown input in either
 * direction is logged as a warning and yields null instead of throwing.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Selsatia.Sollemex.Universal;
using log4net;

namespace Sollemex.LegacyModule.User.ViewModel
{
    public class UserBuildInNameConverter : TypeConverter
    {
        /// <summary>
        /// Logger named after this converter type.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof (string))
            {
                return true;
            }
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reports convertibility only when the requested destination type is UserBuildInName
            // itself.
            if (destinationType == typeof (UserBuildInName))
            {
                return true;
            }
            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var stringValue = (string) value;

            // Matching ignores case, so ADMINISTRATOR and Administrator both give
            // UserBuildInName.Administrator.
            switch (stringValue.ToLower(culture))
            {
                case "administrator":
                    return UserBuildInName.Administrator;

                case "everyone":
                    return UserBuildInName.Everyone;

                case "installer":
                    return UserBuildInName.Installer;

                case "guest":
                    return UserBuildInName.Guest;

                case "resident":
                    return UserBuildInName.Resident;

            default:
                Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to convert '{0}' to UserBuildInName", stringValue));
                    
                return null;
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Output names start with a capital letter, so guest parsed and formatted again comes
            // back as Guest.
            var stringValue = (UserBuildInName) value;

            switch (stringValue)
            {
                case UserBuildInName.Administrator:
                    return "Administrator";

                case UserBuildInName.Everyone:
                    return "Everyone";

                case UserBuildInName.Installer:
                    return "Installer";

                case UserBuildInName.Guest:
                    return "Guest";

                case UserBuildInName.Resident:
                    return "Resident";

                default:
                    // Reached for any enum value outside the five handled names, such as an
                    // integer cast to the enum.
                    Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to convert {0}, to string representation.", (UserBuildInName) value));

                    return null;
            }
        }
    }
}
