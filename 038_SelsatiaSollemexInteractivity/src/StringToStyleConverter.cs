/*
 * Turns a resource key string into the matching application-level resource, such as a style, for
 * one-way bindings. Null or empty strings and keys with no resource give null, and converting back
 * throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Selsatia.Sollemex.Interactivity
{
    public class StringToStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value as string;
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            var result = Application.Current.TryFindResource(str);

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
