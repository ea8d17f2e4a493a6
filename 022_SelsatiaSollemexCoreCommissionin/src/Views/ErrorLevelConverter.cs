/*
 * Turns two bound flags, error first and warning second, into a three-way result: null when
 * neither is set or either value is not a bool, false when the error flag is set, and true for a
 * warning alone.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Views
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class ErrorLevelConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is bool && values[1] is bool)
            {
                var levelError = (bool)values[0];
                var levelWarning = (bool)values[1];
                if (!levelError && !levelWarning)
                {
                    return null;
                }
                else
                {
                    // Error wins over warning, so with both flags true the result is false.
                    if (levelError)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
