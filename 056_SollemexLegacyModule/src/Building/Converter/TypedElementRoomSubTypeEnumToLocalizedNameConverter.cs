/*
 * Converts between TypedElementRoomSubTypeEnum values and their localized display names. Both
 * directions are keyed by the enum member name in the resources. The class serves as its own XAML
 * markup extension.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LegacyModule.Contracts.Properties;

namespace Sollemex.LegacyModule.Building.Converter
{
    [ValueConversion(typeof(string), typeof(TypedElementRoomSubTypeEnum))]
    public class TypedElementRoomSubTypeEnumToLocalizedNameConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // A boxed enum value unboxes into the nullable here; any other type gives null and
            // falls through to the exception.
            var roomTypeEnum = value as TypedElementRoomSubTypeEnum?;

            if (roomTypeEnum != null)
            {
                return Resources.ResourceManager.GetString(Enum.GetName(typeof (TypedElementRoomSubTypeEnum), roomTypeEnum));
            }

            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unable to convert '{0}' to string", value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The reverse lookup scans every enum member and returns the first one, in
            // Enum.GetValues order, whose localized name equals the string exactly. Non-string
            // input or no match throws ArgumentException.
            foreach (TypedElementRoomSubTypeEnum roomTypeEnum in Enum.GetValues(typeof (TypedElementRoomSubTypeEnum)))
            {
                if ((value as string) == Resources.ResourceManager.GetString(Enum.GetName(typeof(TypedElementRoomSubTypeEnum), roomTypeEnum)))
                {
                    return roomTypeEnum;
                }
            }

            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unable to convert '{0}' to TypedElementRoomSubTypeEnum", value));
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
