/*
 * Maps a time of day to a DateTime on the current date and back. Convert adds the TimeSpan to
 * DateTime.Today, and ConvertBack keeps only TimeOfDay. Example: 08:30 becomes today at 08:30.
 * Null passes through as null in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Sollemex.LogicModule.Editor.UiElements.Converter
{
    public class TimeSpanToDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            var ts = (TimeSpan)value;
            return DateTime.Today + ts;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            return ((DateTime)value).TimeOfDay;
        }
    }
}
