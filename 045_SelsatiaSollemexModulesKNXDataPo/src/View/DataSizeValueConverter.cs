/*
 * One-way WPF converter that shows a data size as text, leaving zero and unparsable values blank.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
    public class DataSizeValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int result = 0;
            // The parse runs on the value's string form, so an int 8 or the string "8" both give
            // "8", while null or "abc" give an empty string.
            if (value != null && int.TryParse(value.ToString(), out result))
            {
                // A size of 0 is shown as blank, not as "0".
                if (result == 0) 
                    return string.Empty;
                return result.ToString();
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only display is supported; writing a value back through a binding throws.
            throw new NotSupportedException();
        }
    }
}
