/*
 * Converter usable inline in XAML, since ProvideValue returns the instance itself. It makes an
 * element visible while a double progress is zero or more.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class ProgressToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-double values, including null or a boxed int, become -1 and so collapse the
            // element; NaN also fails the comparison.
            if ((value is double progress ? progress : -1) >= 0)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
