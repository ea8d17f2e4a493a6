/*
 * WPF one-way converter that shows a list of strings as text, one entry per line. A plain string
 * passes through unchanged, and anything that is not a string sequence shows as empty text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.View
{
    [ValueConversion(typeof(List<string>), typeof(string))]
    public class ListToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(string))
            {
                throw new InvalidOperationException("The target must be a String");
            }

            if (value is string text)
            {
                return text;
            }

            // A null value or a non-string sequence becomes an empty array, so `["a","b"]` gives
            // "a\r\nb" and null gives "". Converting back throws, so bindings must be one-way.
            var array = (value as IEnumerable<string>)?.ToArray() ?? new string[0];
            return array.Any() ? string.Join("\r\n", array.ToArray()) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
