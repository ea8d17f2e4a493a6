/*
 * Multi-value converter that looks up a resource, typically a style, by name. The first bound
 * value gives the element to start the lookup from, and the second gives the resource key. Because
 * it is also a markup extension that returns itself, XAML can create it inline without declaring
 * it as a resource.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Sollemex.LegacyModule.Project.View
{
    public class StringToStyleConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects at least two values; a shorter array throws IndexOutOfRangeException. The
            // `as` casts turn values of the wrong type into null.
            var frameworkElement = values[0] as FrameworkElement;
            var iconName = values[1] as string;

            if (frameworkElement == null || String.IsNullOrEmpty(iconName))
            {
                return null;
            }

            // TryFindResource walks the element's resource lookup chain and returns null instead
            // of throwing when the key is missing.
            var style = frameworkElement.TryFindResource(iconName);
            return style;
        }
     
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
