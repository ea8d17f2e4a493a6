using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;



namespace Selsatia.Sollemex.Core.Ui.Project {
    /// <summary>
    /// Converts the selected index of an selector to a visibility
    /// </summary>
    public class SelectedIndexVisibilityConverter : IValueConverter {
        /// <summary>
        /// Converts an index to a visibility. Returns 'Visible' if the value equal the parameter.
        /// </summary>
        /// <returns>If the value equal the parameter 'Visible' else 'Collapsed'.</returns>
        /// <param name="value">The selected index (int). </param>
        /// <param name="targetType">not used.</param>
        /// <param name="parameter">The id of the selection (int).</param>
        /// <param name="culture">not used.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Both value and parameter go through ToString and int.Parse, so a XAML string
            // parameter such as "2" works; null throws, and non-numeric text throws
            // FormatException.
            int selectedIndex = int.Parse(value.ToString());
            int rowId = int.Parse(parameter.ToString());

            // Example: index 1 with parameter "1" gives Visible; index -1 (no selection) never
            // matches a row id of zero or more, so it gives Collapsed.
            return selectedIndex.Equals(rowId) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Not supported !
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // One-way only; bind with Mode=OneWay or this throws.
            throw new NotSupportedException();
        }
    }
}
