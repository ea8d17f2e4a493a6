/*
 * Maps three bound booleans (errors or warnings, search button shown, commissioning button shown)
 * to the popup toggle element's visibility; conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Commissioning.ViewModels;

namespace Selsatia.Sollemex.Core.Commissioning.Views
{
    public class CollapseConfigurableButtonTogglePopupConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var result = Visibility.Collapsed;
            // If any of the first three values is not a bool, the result stays Collapsed.
            if (values[0] is bool && values[1] is bool && values[2] is bool)
            {
                var hasErrorsOrWarnings = (bool)values[0]; // mainviewmodel has error or warning
                var showSearchButton = (bool)values[1];
                var showCommissioningButton = (bool)values[2];

                // Example: true, false, false gives Visible; true, true, false gives Collapsed.
                result = hasErrorsOrWarnings && !showSearchButton && !showCommissioningButton
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
