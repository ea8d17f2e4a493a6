using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Types
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;

    using Selsatia.Sollemex.Universal.Logging;

    /// <summary>
    ///  Converter class for <see cref="RemoteAlarmTargetType"/>.
    /// </summary>
    public class RemoteAlarmTargetTypeConverter : TypeConverter
    {
        /// <summary>
        /// EnUsLogManager is used as the logger source for this class.
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param><param name="sourceType">A <see cref="T:System.Type"/> that represents the type you wish to convert from.</param>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings can be converted from, which is what ConvertFrom's cast relies on.
            if (sourceType == typeof(string))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns whether this converter can convert an object of one type to the type of this converter, using the specified context.
        /// </summary>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param><param name="destinationType">A <see cref="T:System.Type"/> that represents the type you wish to convert to.</param>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // CanConvertTo reports string, which matches the string form ConvertTo always produces.
            if (destinationType == typeof(string))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the converted value.
        /// </returns>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param><param name="culture">The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.</param><param name="value">The <see cref="T:System.Object"/> to convert.</param><exception cref="T:System.NotSupportedException">The conversion cannot be performed.</exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Any value that is not a string throws an InvalidCastException here.
            string input = (string)value;
            // Matching is exact and case-sensitive, so "gsmsms" is not recognised.
            switch (input)
            {
                case "GsmVoice":
                    return RemoteAlarmTargetType.GsmVoice;
                case "GsmSms":
                    return RemoteAlarmTargetType.GsmSms;
            }

            // Unknown text, and also null, falls back to GsmVoice with a warning instead of
            // failing, so a bad stored value silently becomes a voice call.
            Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to convert '{0}' to RemoteAlarmTargetType, assume that it is GsmVoice", input));
            return RemoteAlarmTargetType.GsmVoice;
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the converted value.
        /// </returns>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param><param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed.</param><param name="value">The <see cref="T:System.Object"/> to convert.</param><param name="destinationType">The <see cref="T:System.Type"/> to convert the <paramref name="value"/> parameter to.</param><exception cref="T:System.NotSupportedException"><paramref name="destinationType"/> is <see langword="null"/>.</exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is RemoteAlarmTargetType)
            {
                var targetType = (RemoteAlarmTargetType)value;
                // The enum name is produced, and it round-trips through ConvertFrom for GsmVoice
                // and GsmSms.
                return targetType.ToString();
            }

            // Any other value, including null, is rejected with an ArgumentException.
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unable to convert {0}, to string representation.", value));
        }
    }
}
