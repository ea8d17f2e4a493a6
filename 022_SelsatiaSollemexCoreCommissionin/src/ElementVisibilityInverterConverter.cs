/*
 * One-way WPF converter that turns Visible into InvertedValue, which is Collapsed unless set, and
 * turns Hidden or Collapsed into Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class ElementVisibilityInverterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a Visibility, such as null, counts as Visible and therefore
            // yields InvertedValue.
            if ((value is Visibility ? (Visibility)value : Visibility.Visible) == Visibility.Visible)
            {
                return this.InvertedValue;
            }

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public Visibility InvertedValue { get; set; } = Visibility.Collapsed;
    }
}
