/*
 * Shows an element only while the bound connection state is ConnectionEstablished and collapses it
 * for every other state; conversion works one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts.GdsApi;

namespace Selsatia.Sollemex.Interactivity.Converter
{
    public class ConnectionStateVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value's text is parsed as a ConnectionState, so text that names no member makes
            // Enum.Parse throw.
            var state = (ConnectionState)Enum.Parse(typeof(ConnectionState), value.ToString());
            return state == ConnectionState.ConnectionEstablished ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
