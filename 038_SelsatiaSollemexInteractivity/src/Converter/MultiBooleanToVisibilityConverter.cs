/*
 * Combines several bound values into one visibility. Only the bool entries are ANDed, starting
 * from true, so an empty array or one with no bools shows the element.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Selsatia.Sollemex.Interactivity.Converter
{
    public class MultiBooleanToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool visiblility = values.OfType<bool>().Aggregate(true, (current, value) => current && value);

            if (visiblility)
            {
                return Visibility.Visible;
            }
            // Hidden, unlike Collapsed, keeps the element's layout space.
            return Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
