/*
 * Turns an enum value into localized text for XAML bindings. It works inline as a markup extension
 * because it returns itself as the provided value.
 */
namespace Selsatia.Sollemex.Core.Buildings
{
    using System;
    using System.Windows.Data;
    using System.Windows.Markup;
    using Selsatia.Sollemex.Resources;

    public class EnumValueToLocalizedTextConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Enum == false)
            {
                return null;
            }

            // The enum member's name is the resource key, so each localized string must be stored
            // under exactly that member name.
            var valueName = Enum.GetName(value.GetType(), value);
            return Resources.ResourceManager.GetString(valueName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new ArgumentException("this is not possible");
        }
    }
}
