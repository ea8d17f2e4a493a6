using System;
using System.ComponentModel;
using System.Globalization;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// Converts values to and from their text in a given culture, as the value editors and
    /// parameter models store them. Text converts to enums by name, to bool as "true"/"false" in
    /// any case, to dates and time spans by the culture's formats.
    /// </summary>
    public static class TypeConversion
    {
        /// <exception cref="FormatException">The text is no value of that type.</exception>
        public static T Convert<T>(this object value, CultureInfo culture)
        {
            return (T)Convert(typeof(T), value, culture);
        }

        public static object Convert(Type targetType, object value, CultureInfo culture)
        {
            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (value == null)
            {
                return type == targetType && type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            if (type != targetType && value is string empty && empty.Trim().Length == 0)
            {
                // An empty text is no value, which a nullable target can hold.
                return null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type == typeof(string))
            {
                return ConvertToString(value, culture);
            }

            var text = value as string ?? ConvertToString(value, culture);
            if (type.IsEnum)
            {
                return Enum.Parse(type, text.Trim(), true);
            }

            if (type == typeof(bool))
            {
                return bool.Parse(text.Trim());
            }

            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse(text.Trim(), culture);
            }

            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text.Trim(), culture, DateTimeStyles.AllowWhiteSpaces);
            }

            if (typeof(IConvertible).IsAssignableFrom(type))
            {
                return System.Convert.ChangeType(text.Trim(), type, culture);
            }

            return TypeDescriptor.GetConverter(type).ConvertFromString(null, culture, text);
        }

        /// <summary>
        /// The text of the value in the culture; null gives null.
        /// </summary>
        public static string ConvertToString(object value, CultureInfo culture)
        {
            switch (value)
            {
                case null:
                    return null;
                case string text:
                    return text;
                case bool flag:
                    return flag ? "true" : "false";
                case IFormattable formattable:
                    return formattable.ToString(null, culture);
                default:
                    return TypeDescriptor.GetConverter(value.GetType()).ConvertToString(null, culture, value);
            }
        }

        public static bool ConvertToBoolean(object value, CultureInfo culture)
        {
            return Convert<bool>(value, culture);
        }

        public static double ConvertToDouble(object value, CultureInfo culture)
        {
            return Convert<double>(value, culture);
        }

        public static int ConvertToInt32(object value, CultureInfo culture)
        {
            return Convert<int>(value, culture);
        }

        public static uint ConvertToUInt32(object value, CultureInfo culture)
        {
            return Convert<uint>(value, culture);
        }
    }
}
