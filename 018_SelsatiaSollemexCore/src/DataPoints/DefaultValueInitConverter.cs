using System;
using System.Globalization;
using System.Windows.Data;

namespace Selsatia.Sollemex.Core.DataPoints
{
    /// <summary>
    /// Radio-button style converter: true when the bound value equals the parameter, ignoring case;
    /// checking sets the value to the parameter.
    /// </summary>
    public class DefaultValueInitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return false;
            }

            return value.ToString().Equals(parameter.ToString(), StringComparison.InvariantCultureIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return null;
            }

            // An unchecked button leaves the source alone, so it cannot overwrite the value the
            // newly checked button set. A non-bool value throws.
            if (!(bool)value)
            {
                return Binding.DoNothing;
            }

            return parameter.ToString();
        }
    }
}
