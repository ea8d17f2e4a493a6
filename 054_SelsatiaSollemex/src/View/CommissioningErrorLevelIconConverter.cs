/*
 * A one-way bool-to-icon converter that looks up a DrawingBrush resource through the
 * FrameworkElement passed as the converter parameter. True gives the warning icon and false gives
 * the error icon. The result is null when the parameter is not a FrameworkElement or the resource
 * is missing or not a DrawingBrush. ConvertBack always throws.
 */
namespace Selsatia.Sollemex.View
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;

    public class CommissioningErrorLevelIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DrawingBrush returnValue = null;
            // Unboxing cast; a non-bool value, including null, throws here before the parameter is
            // checked.
            bool hasWrongChannelCount = (bool)value;
            var frameworkElement = parameter as FrameworkElement;

            if (frameworkElement != null)
            {
                if (hasWrongChannelCount)
                {
                    returnValue = frameworkElement.TryFindResource("SelsatiaIconGeneralWarning") as DrawingBrush;
                }
                else
                {
                    returnValue = frameworkElement.TryFindResource("SelsatiaIconGeneralError") as DrawingBrush;
                }
            }

            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
