/*
 * WPF value converter, also usable directly as a XAML markup extension, that turns an enum value
 * into the localized resource string keyed by the enum member name.
 */
using System;
using System.Globalization;
using System.Windows.Markup;
using Sollemex.LegacyModule.Contracts.Properties;

namespace Sollemex.LegacyModule.Building.Converter
{
    public class EnumValueToLocalizedTextConverter : MarkupExtension, System.Windows.Data.IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Enum)
            {
                string resourceName = Enum.GetName(value.GetType(), value);
                return Resources.ResourceManager.GetString(resourceName);
            }

            // Any non-enum value, including null, converts to null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported and always throws.
            throw new ArgumentException("this is not possible");
        }
    }
}
